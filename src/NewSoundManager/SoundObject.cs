/*
 * Wraps one AudioSource. Init reads a sound description by id from SoundManagerXML, loads the clip
 * from Resources, and copies the loop, delay and fade times. Playing starts the source, and the
 * per-frame Update then raises or lowers the volume for fades, calls Play again while a source
 * sits stopped at position zero, and raises the music or ambient end callback while mIsActionEnd
 * is still set. Nothing is destroyed here: finished or orphaned objects only set mIsDelete, and
 * the owning manager removes them. SetMaxVolume, SoundUp and SoundDown change the volume cap and
 * fade direction that Update reads each frame.
 */
using System;
using UnityEngine;
namespace NewSoundManager {
    /// <summary>
    /// Отвечает за проигрование и за приход действия окончания фоновой музыки
    /// </summary>
    public class SoundObject : MonoBehaviour
    {
        /// <summary>
        /// Тип звука
        /// </summary>
        public enum TypeSound  //типы
        {
            AMBIENT,
            MUSIC,
            SOUND
        }
        /// <summary>
        /// Init overwrites this with MUSIC or SOUND, so AMBIENT can only come from a caller
        /// assigning it after Init.
        /// </summary>
        public TypeSound mTypeSound = SoundObject.TypeSound.MUSIC;  //по умолчанию
        public string mId = string.Empty; // ID звука, используется что бы получить файл со звуком (путь)       
        public string mPathToFile = string.Empty; // путь к файлу музыки      
        /// <summary>
        /// Seconds the manager waits, counted in mCurentTime, before it calls Playing on an object
        /// that is not yet playing.
        /// </summary>
        public float mTimeToBegin = -1; // время до начала проигрывания      
        /// <summary>
        /// Used as the divisor base of the fade-in rate; a value above zero makes Playing start
        /// from silence and fade in.
        /// </summary>
        private float mTimeFadeIn = -1; // время F-A-D-I-N      
        private float mTimeFadeOut = -1; // время F-A-D-O-U-T      
        private float mMaxVolume = 1.0f; // максимальная громкость

        public bool mFadeIn; // делаем громче?
        public bool mFadeOut; // делаем тише?
        public AudioSource mAudioSource; // AudioSource компонет
        public GameObject mGameObject; // GameObject компонет

        public bool mIsLooping; // Зацикливание

        public float mCurentTime; // прошло времени
        public bool mIsPlaying; // начали ли играть
        public bool mIsDelete; // удалять объект?
        public bool mIsDeletePlaySound; // удалять объект после проигрывания звука?

		public Action<SoundObject> OnActionEndMusic; // действие сообашющее о том, что закончилась фоновая музыка
		public Action<SoundObject> OnActionAndAmbient;  // действие сообашющее о том, что закончился фоновый шум

        /// <summary>
        /// True while the end notification is still pending; either end check in Update clears it
        /// when it fires, so the callback runs once until Init sets it again.
        /// </summary>
        public bool mIsActionEnd; //  сообашается о том, что закончилась фоновая музыка или фоновый шум

        /// <summary>
        /// Set once the source position has moved past zero, so Update can tell a clip that ended
        /// and rewound to zero from one that has not begun yet.
        /// </summary>
        private bool mHasStarted; // источник уже начал проигрывание
                
        /// <summary>
        /// инициализация звука
        /// </summary>
        /// <param name="id">ID звука</param>
        public void Init(string id)
        {
            Net.Galreto.Warbots.Information.InformationSoundXml soundXml = Net.Galreto.Warbots.Information.SoundManagerXML.GetSound(id);
            mId = soundXml.id;
            mPathToFile = soundXml.GetSoundPath();
            // Any loop entry, whatever its value, turns looping on.
            mIsLooping = soundXml.loop != null;
            mTimeToBegin = (float)System.Convert.ToDouble(soundXml.timeToBegin);
            mTimeFadeIn = (float)System.Convert.ToDouble(soundXml.fadein);
            mTimeFadeOut = (float)System.Convert.ToDouble(soundXml.fadeout);
            mCurentTime = 0;
            mIsDelete = false;
            mIsActionEnd = true;
            mAudioSource.clip = (AudioClip)Resources.Load(mPathToFile);
            // The comparison ignores case, and every other type string, including "ambient", maps
            // to SOUND.
            mTypeSound = soundXml.type.ToLower() == "music" ? TypeSound.MUSIC : TypeSound.SOUND;
        }
        /// <summary>
        /// Проигрывание звука
        /// </summary>
        public void Playing()
        {
            if (mAudioSource == null)
            {
                return;
            }
            mIsPlaying = true;
            mHasStarted = false;
            mAudioSource.Play();
            mAudioSource.loop = mIsLooping;

            // Volume starts at the cap; when a fade-in time is set, it drops to zero and the fade
            // flag makes Update raise it.
            mAudioSource.volume = mMaxVolume;
            if (mTimeFadeIn > 0)
            {
                SoundUp();
                mAudioSource.volume = 0;
            }

            // One-shot sounds are flagged so that Update marks them for deletion once the source
            // stops.
            if (mTypeSound == TypeSound.SOUND)
            {
                mIsDeletePlaySound = true;
            }
        }

        /// <summary>
        /// Установка громкости
        /// </summary>
        /// <param name="volume"></param>
        public void SetMaxVolume(float volume)
        {
            mMaxVolume = volume;
            // During a fade the volume is left alone; the fade loop clamps to the new cap when it
            // reaches it.
            if (!mFadeIn && !mFadeOut)
            {
                mAudioSource.volume = mMaxVolume;
            }
        }

        /// <summary>
        /// Удаление звука
        /// </summary>

        public void Delete()
        {
            mIsDelete = true;
        }

        /// <summary>
        /// Сделать громче
        /// </summary>
        public void SoundUp()
        {
            mFadeIn = true;
        }

        /// <summary>
        /// Сделать тише
        /// </summary>
        public void SoundDown()
        {
            // Clearing mFadeIn matters because Update checks it before mFadeOut, so a running
            // fade-in would otherwise hide the fade-out.
            mFadeIn = false;
            mFadeOut = true;
        }

        /// <summary>
        /// Вызывается каждый кадр
        /// </summary>
        public void Update()
        {
            if (!mIsPlaying)
            {
                return;
            }
            // Calls Play again when the source is stopped at position zero: a non-looping clip
            // only before playback has been seen to start, a looping one at any such moment;
            // one-shot sounds are never restarted.
            if (mAudioSource != null && mAudioSource.time == 0 && !mAudioSource.isPlaying && !mIsDeletePlaySound && (mIsLooping || !mHasStarted))
            {
                mAudioSource.Play();
            }

            // SOUND objects skip end detection and are handled by the deletion checks below.
            if (mTypeSound == TypeSound.MUSIC || mTypeSound == TypeSound.AMBIENT)
            {
                if (mAudioSource.time > 0)
                {
                    mHasStarted = true;
                }
                if (mIsActionEnd)
                {
                    // Fires when the time left is within the fade-out time, for example at 117 s
                    // for a 120 s clip with fade-out 3, so the listener can fade it out; it also
                    // fires when a started clip has stopped and rewound to zero.
                    if (!mIsLooping && ((mAudioSource.clip.length - mAudioSource.time) <= mTimeFadeOut
                        || (mHasStarted && !mAudioSource.isPlaying && mAudioSource.time == 0)))
                    {
                        mIsActionEnd = false;
                        if (mTypeSound == TypeSound.MUSIC)
                        {
                            if (OnActionEndMusic != null)
                            {
                                OnActionEndMusic(this);
                            }
                        }
                        else if (mTypeSound == TypeSound.AMBIENT)
                        {
                            if (OnActionAndAmbient != null)
                            {
                                OnActionAndAmbient(this);
                            }
                        }
                    }
                }
            }

            // A one-shot whose source or GameObject is gone, or whose GameObject is inactive, is
            // marked for removal and gets no further processing this frame.
            if (mIsDeletePlaySound && (mAudioSource == null || mGameObject == null))
            {
                Delete();
                return;
            }
            if (mIsDeletePlaySound && (mAudioSource == null || !mGameObject.activeInHierarchy))
            {
                Delete();
                return;
            }

            // Clearing the one-shot flag stops this branch from running again once the object is
            // marked for removal.
            if (mIsDeletePlaySound && !mAudioSource.isPlaying)
            {
                mIsDeletePlaySound = false;
                mIsDelete = true;
            }

            if (mFadeIn)
            {
                if (mAudioSource.volume < mMaxVolume)
                {
                    // Volume rises by deltaTime/(fade time + 1) each frame; with a fade-in of 1 it
                    // climbs 0.5 per second and reaches a cap of 1 in about 2 s.
                    mAudioSource.volume += Time.deltaTime/(mTimeFadeIn + 1);

                    if (mAudioSource.volume >= mMaxVolume)
                    {
                        mAudioSource.volume = mMaxVolume;
                        mFadeIn = false;
                    }
                }
            }
            else if (mFadeOut)
            {
                if (mAudioSource.volume > 0)
                {
                    // Volume falls at the same rate rule; with a fade-out of 3 a volume of 1 takes
                    // about 4 s to reach zero.
                    mAudioSource.volume -= Time.deltaTime/(mTimeFadeOut + 1);

                    if (mAudioSource.volume <= 0)
                    {
                        mAudioSource.volume = 0;
                        mFadeOut = false;
                        mIsPlaying = false;
                        mIsDelete = true;

                        // Raising the callback here means a fade started by SoundDown still
                        // notifies once, even when the time-left check never fired.
                        if (mIsActionEnd)
                        {
                            mIsActionEnd = false;
                            if (mTypeSound == TypeSound.MUSIC)
                            {
                                if (OnActionEndMusic != null)
                                {
                                    OnActionEndMusic(this);
                                }
                            }
                            else if (mTypeSound == TypeSound.AMBIENT)
                            {
                                if (OnActionAndAmbient != null)
                                {
                                    OnActionAndAmbient(this);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
