/*
 * Plays a cat's sound clip, chosen by MeowType from a list of type and clip pairs.
 */
using UnityEngine;

public class CatMeowController : MonoBehaviour
{
    public enum MeowType
    {
        Neutral,
        Happy,
        Awkward,
        Angry,
        Enjoy,
        Gasm,
        Rage,
    }

    [System.Serializable]
    public class MeowObject
    {
        public MeowType meowType;
        public AudioClip audioClip;
    }

    public MeowObject[] meows;
    public AudioSource source;

    public void Meow(MeowType type, bool force = false)
    {
        // A new meow is skipped while the source is playing, unless force is set. Only the first
        // entry of the type plays, and a type with no entry plays nothing.
        if (!source.isPlaying || force)
        {
            foreach (MeowObject o in meows)
            {
                if (o.meowType == type)
                {
                    
                    source.PlayOneShot(o.audioClip);
                    break;
                }
            }
        }
    }
}
