/*
 * Serializable pair linking a sound type value to a Unity audio clip.
 */
using System;
using UnityEngine;

[Serializable]
class ClipInfo {
    public SFXsClip soundType;
    public AudioClip audioClip;
}
