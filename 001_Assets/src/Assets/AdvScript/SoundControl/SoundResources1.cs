/*
 * Holds the UI sound clips assigned to this component and plays them through the shared sound
 * manager. Each Play method passes its own clip to PlaySound, which forwards it to
 * SoundManager5.Instance.PlaySystem. GetTypeAudio lets callers fetch a clip by SoundType instead
 * of by field, so one enum value can pick the sound at run time.
 */
using UnityEngine;
using CoreSystem.SoundManager;
using UnityEngine.Events;
namespace CoreSystem.SoundManager
{
    public class SoundResources1 : MonoBehaviour
    {

        public AudioClip Click;
        public AudioClip Check;
        public AudioClip Enter;
        public AudioClip Exit;
        public AudioClip Select;
        public AudioClip Return;
        public AudioClip Open;
        public AudioClip Close;
        public AudioClip[] Sounds;
        public AudioClip Tick;
        public AudioClip Click2;
        public AudioClip Check2;
        public AudioClip Sets;
        public AudioClip Done;
        public AudioClip Tick2;


        /// <summary>
        /// The numbers are set explicitly, so each value is tied to its integer even if the members
        /// are reordered; a value saved or passed as an int keeps meaning the same sound.
        /// </summary>
        public enum SoundType
        {
            Click = 0,
            Check = 1,
            Enter = 2,
            Exit = 3,
            Select = 4,
            Return = 5,
            Open = 6,
            Close = 7,
            Tick = 8,
            Click2 = 9,
            Check2 = 10,
            Sets = 11,
            Done = 12,
            Tick2 = 13,
        }

        /// <summary>
        /// Any value outside the fourteen named cases, such as (SoundType)14 cast from an int,
        /// reaches the default branch and returns null. A named case whose field was never assigned
        /// also returns null.
        /// </summary>
        public AudioClip GetTypeAudio(SoundType t)
        {
            switch (t)
            {
                case SoundType.Click:
                    return Click;
                case SoundType.Click2:
                    return Click2;
                case SoundType.Check:
                    return Check;
                case SoundType.Check2:
                    return Check2;
                case SoundType.Tick:
                    return Tick;
                case SoundType.Enter:
                    return Enter;
                case SoundType.Exit:
                    return Exit;
                case SoundType.Select:
                    return Select;
                case SoundType.Return:
                    return Return;
                case SoundType.Open:
                    return Open;
                case SoundType.Close:
                    return Close;
                case SoundType.Sets:
                    return Sets;
                case SoundType.Done:
                    return Done;
                case SoundType.Tick2:
                    return Tick2;
                default:
                    return null;
            }
        }

        public void PlayClick()
        {
            PlaySound(this.Click);
        }

        public void PlayCheck()
        {
            PlaySound(this.Check);
        }

        public void PlayEnter()
        {
            PlaySound(this.Enter);
        }

        public void PlayExit()
        {
            PlaySound(this.Exit);
        }

        public void PlaySelect()
        {
            PlaySound(this.Select);
        }

        public void PlayReturn()
        {
            PlaySound(this.Return);
        }

        public void PlayOpen()
        {
            PlaySound(this.Open);
        }

        public void PlayClose()
        {
            PlaySound(this.Close);
        }

        public void PlayTick()
        {
            PlaySound(this.Tick);
        }

        public void PlayClick2()
        {
            PlaySound(this.Click2);
        }

        public void PlayCheck2()
        {
            PlaySound(this.Check2);
        }

        public void PlaySets()
        {
            PlaySound(this.Sets);
        }

        public void PlayDone()
        {
            PlaySound(this.Done);
        }

        public void PlayTick2()
        {
            PlaySound(this.Tick2);
        }

        /// <summary>
        /// A null clip is skipped here, so an unassigned sound does nothing and the sound manager
        /// is never reached.
        /// </summary>
        public void PlaySound(AudioClip ac)
        {
            if (ac != null)
                SoundManager5.Instance.PlaySystem(ac);
        }
    }
}
