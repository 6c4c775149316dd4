/*
 * Serializable bundle of the animation clips a character uses: menu idle, run start, run, crouch,
 * liana, death variants and selection in and out, plus arrays of jump and landing variants.
 */
using System;
using UnityEngine;

[Serializable]
public class Animations
{
    public AnimationClip idleMenu;
    public AnimationClip startRun;
    public AnimationClip run;
    public AnimationClip[] jump;
    public AnimationClip[] jumpLand;
    public AnimationClip crouch;
    public AnimationClip liana;
    public AnimationClip death;
    public AnimationClip deathStumble;
    public AnimationClip deathFall;
    public AnimationClip selectionIn;
    public AnimationClip selectionOut;
}
