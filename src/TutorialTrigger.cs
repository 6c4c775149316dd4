/*
 * LaunchTutorial activates the tutorial UI and all its children, then sends it a message whose
 * method name is tutorialID.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/Tutorial Trigger")]
public class TutorialTrigger : MonoBehaviour
{
    /// <summary>
    /// Used as a method name in SendMessage, so it must match a method on the tutorial UI object.
    /// </summary>
    public string tutorialID;

    public void LaunchTutorial()
    {
        UIManager.instance.tutorialUI.gameObject.SetActiveRecursively(true);
        UIManager.instance.tutorialUI.SendMessage(tutorialID);
    }
}
