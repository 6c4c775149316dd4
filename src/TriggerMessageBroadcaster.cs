/*
 * In Start, it caches the InteractiveSegmentPlayAnimation on the parent. Then any collider
 * entering this trigger calls that component's InteractionDone.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/Trigger Message Broadcaster")]
public class TriggerMessageBroadcaster : MonoBehaviour
{
    void Start()
    {
        // The parent must carry this component, because OnTriggerEnter uses the cached reference
        // without a check.
        this._ispa =  this.transform.parent.GetComponent<InteractiveSegmentPlayAnimation>();
    }

    void OnTriggerEnter( Collider other )
    {
        this._ispa.InteractionDone();
    }

    InteractiveSegmentPlayAnimation _ispa = null;
}
