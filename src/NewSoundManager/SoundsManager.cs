/*
 * Keeps every SoundObject it creates in one list and drives them from Update, which removes
 * objects marked for deletion and starts delayed non-music sounds. Positional sounds are attached
 * to a caller's GameObject, while music and ambient go on one persistent object made in Init,
 * which must run first. Each level load fades the ambient and draws music by weight from the
 * level's MusicXML pool, keeping the current track if it is still in that pool. When a track nears
 * its end, its callback fades it out and draws the next one, so tracks cross-fade.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Information;
using UnityEngine;
using Net.Galreto.Warbots.Model;

namespace NewSoundManager {
    /// <summary>
    /// Этот класс отвечает за проигрывание звуков и музыки на сцене
    /// паттерн синглтон, доступ Instance, на сцене несколько в дочернем объекте ServiceGO
    /// </summary>
    public class SoundsManager : MonoBehaviour
    {
        /// <summary>
        /// Holds every object this manager created; the list is created only in Init.
        /// </summary>
        private List<SoundObject> mvSoundObject;  // лист к звукам к соответству объектам
        private AudioListener mAudioListener;  // игровой слушатель
        private GameObject mAudioGameObject;  // аудио источник музыки
        public static SoundsManager Instance;  // статик для доступа к обьекту синглтон
        /// <summary>
        /// Empty means no music is current; AddMusic compares against it to ignore a request for
        /// the track already playing.
        /// </summary>
        private string mPlayedMusicId; // проигрываемая музыка
        private SoundObject MusicObject; // объект управляющий музыкой

        private string mPlayedAmbientId; // проигрываемый фоновый шум
        private SoundObject AmbientObject; // объект управляющий фоновым шумом

        /// <summary>
        /// Инициализация менеджера
        /// </summary>
        public void Init()
        {
            // Only the first manager to call Init becomes Instance and gets a list; Init on any
            // other instance does nothing.
            if (Instance == null)
            {
                Instance = this;
                mvSoundObject = new List<SoundObject>();
                if (mAudioGameObject == null)
                {
                    mAudioGameObject = new GameObject();
                    mAudioGameObject.name = "AudioSource";
                    // Kept across scene loads so music and ambient continue while levels change.
                    DontDestroyOnLoad(mAudioGameObject);
                }
                mPlayedMusicId = string.Empty;
            }
        }
        /// <summary>
        /// Создание SoundObject по gameobject
        /// </summary>
        /// <param name="gameObject">gameObject</param>
        /// <param name="clipName">id звука</param>
        /// <param name="delay">время до начала звука</param>
        /// <param name="pitch">громкость</param>
        /// <returns></returns>
        public SoundObject AddSound(GameObject gameObject, string clipName, float delay = 0f, float pitch = 1f)
        {
            // Returns null when the id is empty or unknown to SoundManagerXML.
            if (!string.IsNullOrEmpty(clipName))
            {
                if (SoundManagerXML.ExistSoundMusic(clipName))
                {
                    SoundObject soundObject = gameObject.AddComponent<SoundObject>();
                    soundObject.mAudioSource = gameObject.AddComponent<AudioSource>();
                    soundObject.mAudioSource.rolloffMode = AudioRolloffMode.Linear;
                    soundObject.mAudioSource.maxDistance = 200f;
                    soundObject.mAudioSource.minDistance = 3f;
                    soundObject.mGameObject = gameObject;
                    // Init runs before the delay is set, so the delay argument replaces the start
                    // time read from XML.
                    soundObject.Init(clipName);
                    soundObject.mTimeToBegin = delay;
                    soundObject.mAudioSource.pitch = pitch;
                    // The object is not started here; the manager's Update calls Playing once
                    // mTimeToBegin has elapsed.
                    soundObject.SetMaxVolume(AccountPrefs.GetSoundVolume());
                    mvSoundObject.Add(soundObject);
                    return soundObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Установить громкость музыки
        /// </summary>
        /// <param name="volume"></param>
        public void SetMusicVolume(float volume)
        {
            // Only MUSIC objects in the list are changed here; AMBIENT ones follow
            // SetAmbientVolume.
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound.mTypeSound == SoundObject.TypeSound.MUSIC)
                {
                    sound.SetMaxVolume(volume);
                }
            }
            if (AmbientObject != null)
            {
                AmbientObject.SetMaxVolume(volume);
            }
        }
        /// <summary>
        /// Установить громкость фонового шума
        /// </summary>
        /// <param name="volume"></param>
        public void SetAmbientVolume(float volume)
        {
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound.mTypeSound == SoundObject.TypeSound.AMBIENT)
                {
                    sound.SetMaxVolume(volume);
                }
            }
        }

        /// <summary>
        /// Удалить из менеджера
        /// </summary>
        /// <param name="go">gameObject</param>
        /// <param name="Id">id звука</param>
        public void DelSound(GameObject go, string Id)
        {
            // Every entry matching both the id and the GameObject is marked; the actual removal
            // happens in Update.
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound.mId == Id && sound.mGameObject == go)
                {
                    sound.Delete();
                }
            }
        }

        /// <summary>
        /// Проиграть
        /// </summary>
        /// <param name="soundObject">sound object</param>
        public void PlaySound(SoundObject soundObject)
        {
            // The object is played only if it is registered in this manager.
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound == soundObject)
                {
                    soundObject.Playing();
                }
            }
        }

        /// <summary>
        /// Добавиь фоновый шум, связанный с миссией
        /// </summary>
        /// <param name="typeMission"></param>
        public void AddAmbient(string typeMission)
        {
            // Falls back to the DEFAULT_SET pool when the mission has none.
            List<MusicsPul> mvMP = MusicXML.GetMusicByIDAndMissionID("AMBIENT", typeMission);
            if (mvMP == null)
            {
                mvMP = MusicXML.GetMusicByIDAndMissionID("AMBIENT", "DEFAULT_SET");
            }
            string id = GetIDForWeight(mvMP);
            if (!string.IsNullOrEmpty(id))
            {
                if (SoundManagerXML.ExistSoundMusic(id))
                {
                    SoundObject soundObject = mAudioGameObject.AddComponent<SoundObject>();

                    soundObject.mAudioSource = mAudioGameObject.AddComponent<AudioSource>();
                    soundObject.Init(id);
                    soundObject.SetMaxVolume(AccountPrefs.GetSoundAndMusicVolume());
                    // Fade flags are cleared before Playing, which turns fade-in back on when the
                    // XML gives a fade-in time.
                    soundObject.mFadeIn = false;
                    soundObject.mFadeOut = false;
                    soundObject.Playing();
                    // Looping is set after Playing, so it affects only the restart and end checks
                    // in Update; the AudioSource loop flag keeps the XML value that Playing
                    // copied.
                    soundObject.mIsLooping = true;
                    // Init can only yield SOUND or MUSIC, and Playing marks a SOUND object as
                    // one-shot, so that flag is cleared and the type is set to AMBIENT afterwards.
                    soundObject.mIsDeletePlaySound = false;
					soundObject.OnActionEndMusic = OnActionEndAmbient;
                    soundObject.mTypeSound = SoundObject.TypeSound.AMBIENT;
                    mvSoundObject.Add(soundObject);
                }
            }

        }

        /// <summary>
        /// Добавить музыку
        /// </summary>
        /// <param name="Id">id музыки</param>
        public void AddMusic(string Id)
        {
            if (!string.IsNullOrEmpty(Id))
            {
                if (SoundManagerXML.ExistSoundMusic(Id))
                {
                    // A request for the current track is ignored so that it does not restart.
                    if (mPlayedMusicId == Id)
                    {
                        return;
                    }
                    SoundObject soundObject = mAudioGameObject.AddComponent<SoundObject>();

                    soundObject.mAudioSource = mAudioGameObject.AddComponent<AudioSource>();
                    soundObject.Init(Id);
                    soundObject.SetMaxVolume(AccountPrefs.GetMusicVolume());
                    soundObject.mFadeIn = false;
                    soundObject.mFadeOut = false;
                    // Music starts at once instead of through the delay path in Update, which
                    // skips MUSIC objects.
                    soundObject.Playing();
					soundObject.OnActionEndMusic = OnActionEndMusic;
                    // The previous track fades out while the new one starts, giving a cross-fade;
                    // DelMusic runs before the new object joins the list.
                    if (mPlayedMusicId != string.Empty)
                    {
                        DelMusic(mPlayedMusicId);
                    }
                    mvSoundObject.Add(soundObject);
                    mPlayedMusicId = Id;
                    MusicObject = soundObject;
                }
            }
        }

		/// <summary>
		/// Время кончилось проигрования музыки
		/// </summary>
		/// <param name="soundObject"></param>
		void OnActionEndMusic(SoundObject soundObject)
		{
            // The callback comes either from the time-left check, when the object is still live
            // and must be faded, or from the end of a fade, when it is already marked for
            // deletion.
            if (!soundObject.mIsDelete)
            {
                soundObject.SoundDown();
            }
            // Clearing the id lets AddMusic accept any drawn track, even the same one again.
            mPlayedMusicId = string.Empty; 
			ChoiseNewMusic();
		}

		/// <summary>
		/// Время кончилось проигрования звука
		/// </summary>
		/// <param name="soundObject"></param>
		void OnActionEndAmbient(SoundObject soundObject)
		{
            Debug.Log("On Action End Ambient := " + soundObject.mId);
            if (!soundObject.mIsDelete)
            {
                soundObject.SoundDown();
            }
            mPlayedAmbientId = string.Empty;
		}

        /// <summary>
        /// Удаление фонового шума
        /// </summary>
        public void DelAmbient()
        {
            // Ambient objects are faded, not removed; the end of the fade marks them and Update
            // removes them.
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound.mTypeSound == SoundObject.TypeSound.AMBIENT)
                {
                    sound.SoundDown();
                }
            }
        }
        /// <summary>
        /// Удаление музыки
        /// </summary>
        /// <param name="Id">id you know what</param>
        public void DelMusic(string Id)
        {
            // Fades every entry with that id, including any older copy still in the list.
            foreach (SoundObject sound in mvSoundObject)
            {
                if (sound.mId == Id)
                {
                    sound.SoundDown();
                }
            }
        }
        /// <summary>
        /// Проверить существование audiolistener
        /// </summary>
        public void CheckAudioListener()
        {
            AudioListener audioListener = (AudioListener)AudioListener.FindObjectOfType(typeof(AudioListener));
            if (audioListener != null)
            {
                // Moves the shared music and ambient object to the listener's position.
                mAudioGameObject.transform.position = audioListener.transform.position;
            }
        }

        /// <summary>
        /// Вызывается каждый кадр
        /// </summary>
        public void Update()
        {
            // A removal shifts later entries down, so the index is reset; because i++ follows, the
            // scan resumes at index 1.
            for (int i = 0; i < mvSoundObject.Count; i++)
            {
                if (mvSoundObject[i].mIsDelete)
                {
                    SoundObject so = mvSoundObject[i];
                    mvSoundObject.Remove(so);
                    // Only the AudioSource and SoundObject components are destroyed; the
                    // GameObject stays.
                    Destroy(so.mAudioSource);
                    Destroy(so);
                    i = 0;
                }
            }

            foreach (var sound in mvSoundObject)
            {
                if (!sound.mIsPlaying)
                {
                    // Delay time builds up only while the object is not playing; with mTimeToBegin
                    // 0.5, the sound starts on the first frame where the total reaches 0.5.
                    sound.mCurentTime += Time.deltaTime;
                    if (sound.mTimeToBegin <= sound.mCurentTime)
                    {
                        if (sound.mTypeSound == SoundObject.TypeSound.MUSIC)
                        {
                            // AddMusic starts music directly; a music object that has faded out is
                            // also not playing, and skipping it here keeps it from being
                            // restarted.
                            continue;
                        }
                        PlaySound(sound);
                    }
                }
            }
        }

        /// <summary>
        /// Вызывается каждый раз, при загрузки левла
        /// </summary>
        /// <param name="level">текущий левл</param>
        void OnLevelWasLoaded(int level)
        {
            CheckAudioListener();
			AudioListener.volume = 1.0f;
            if (AudioListener.volume <= 0)
            {
                return;
            }
            // Ambient from the previous level is faded out on every level load.
            DelAmbient();

            List<MusicsPul> mvMP = MusicXML.GetMusicByID(Application.loadedLevelName);
            // Battle music is drawn from the pool for the mission type stored in TempStorage,
            // falling back to DEFAULT_SET; the current track is faded out first.
            if (Application.loadedLevelName == "Battle")
            {
                DelMusic(mPlayedMusicId);
                mvMP = null;
                MissionTypeDTO mtd = TempStorage.Get_MissionTypeDTO();
                if (mtd != null)
                {
                    mvMP = MusicXML.GetMusicByIDAndMissionID(Application.loadedLevelName, mtd.Id);
                }
                if (mvMP == null)
                {
                    mvMP = MusicXML.GetMusicByIDAndMissionID(Application.loadedLevelName, "DEFAULT_SET");
                }
            }
            // When this level has no pool, the current track fades out; clearing mIsActionEnd
            // stops its end callback from choosing a replacement.
            if (mvMP == null)
            {
                if (MusicObject != null)
                {
                    MusicObject.mFadeOut = true;
                    MusicObject.mIsActionEnd = false;
                    MusicObject = null;
                    mPlayedMusicId = string.Empty;
                }
                return;
            }
           bool flag = false;
            // If the current track belongs to the new level's pool, it keeps playing.
            foreach (MusicsPul mus in mvMP)
            {
                if (mus.Id == mPlayedMusicId)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                return;
            }
            if (MusicObject != null)
            {
                MusicObject.mFadeOut = true;
                MusicObject.mIsActionEnd = false;
                MusicObject = null;
                mPlayedMusicId = string.Empty;
            }
            ChoiseNewMusic();
        }

        /// <summary>
        /// Выбор новой музыки
        /// </summary>
        private void ChoiseNewMusic()
        {
			// Uses the same pool selection as on level load, but reads the mission by id through
			// TempStorage.Get_MissionTypeId.
			List<MusicsPul> mvMP = MusicXML.GetMusicByID(Application.loadedLevelName);
            if (Application.loadedLevelName == "Battle")
            {
                mvMP = MusicXML.GetMusicByIDAndMissionID(Application.loadedLevelName, TempStorage.Get_MissionTypeId());
                if (mvMP == null)
                {
                    mvMP = MusicXML.GetMusicByIDAndMissionID(Application.loadedLevelName, "DEFAULT_SET");
                }
            }
            if (mvMP == null)
            {
                return;
            }
            // An empty id leaves the music unchanged, because AddMusic ignores it.
            string id = GetIDForWeight(mvMP);

            // проигрывать звук, если еще не играет данная музыка
            AddMusic(id);
        }

        /// <summary>
        /// Произвести взвешивание 
        /// </summary>
        /// <param name="mvMusicPull"></param>
        /// <returns></returns>
        public string GetIDForWeight(List<MusicsPul> mvMusicPull)
        {
            // сортируем
            mvMusicPull.Sort(delegate(MusicsPul emp1, MusicsPul emp2)
            {
                // Sorting ascending by weight reorders the caller's list in place.
                return emp1.Weight.CompareTo(emp2.Weight);
            });
            float maxLine = 0;
            foreach (MusicsPul mp in mvMusicPull)
            {
                maxLine += mp.Weight;
            }
            // Turns the total into a scale factor so the cumulative shares sum to 1; for an empty
            // list the total is 0, the loop below does not run and the empty string is returned.
            maxLine = 1.0f/maxLine;
            float rnd = UnityEngine.Random.Range(0.0f, 1.0f);
            float current = 0;
            // The lowest-weight entry is the result if no cumulative share reaches rnd.
            string Id = mvMusicPull.Count > 0 ? mvMusicPull[0].Id : string.Empty;
            foreach (MusicsPul mp in mvMusicPull)
            {
                // Picks the first entry whose cumulative share reaches rnd: weights 1 and 3 give
                // shares 0.25 and 1.0, so rnd 0.6 selects the weight-3 entry and rnd 0.2 the
                // weight-1 entry.
                current += mp.Weight * maxLine;
                if (current >= rnd)
                {
                    Id = mp.Id;
                    break;
                }
            }
            return Id;
        }
    }
}
