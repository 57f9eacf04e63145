/*
 * Plays a MIDI file through a native piano sound player and shows a progress bar while the
 * instrument sounds load. Start opens the sound engine and loads the sounds. StartPlayMidiFile
 * loads the saved song into the sequencer and then runs reloadMidiPlayer, which reloads or waits
 * for the sounds before calling loadFinish to start playback. Each frame, Update feeds elapsed
 * time to the sequencer. The sequencer holds this component as its renderer, so note messages
 * return through render to the piano player. A shared pauseNow flag gates that feeding.
 */
using SoundPlugin;
using System.Collections;
using System.Collections.Generic;
using AudioSynthesis.Midi;
using UnityEngine;
using UnityEngine.UI;
using AudioSynthesis.Bank;
using AudioSynthesis.Sequencer;
using AudioSynthesis.Wave;

namespace UnityMidi {
	[RequireComponent(typeof(AudioSource))]
	public class IndependentMidiPlayer : MonoBehaviour, MidiEventsRender, LoadSoundCallBack {
		[SerializeField] bool loadOnAwake = true;
        [SerializeField] StreamingAssetResouce bankSource;
        [SerializeField] StreamingAssetResouce midiSource;
        
        [SerializeField] int channel = 1;
        [SerializeField] int sampleRate = 44100;
        [SerializeField] int bufferSize = 1024;

        public const int MAX_PLAYING_NOTE_COUNT = 4;
		public ScreenManager mScreenManager;

		private PatchBank bank;
		private MidiFile midi;
        private SoundPlayer pianoPlayer;
		private MidiFileSequencer sequencer;

		private int bufferHead;
		private float[] currentBuffer;

		/// <summary>
		/// Only Update reads this flag, so while it is set the sequencer gets no time. Play or
		/// Resume clears it.
		/// </summary>
		private bool pauseNow = false;
		private float feedRemainderMs;
        private Queue<MidiMessage> mBallEventsQueue = new Queue<MidiMessage>();

		public MidiFileSequencer Sequencer {
			get { return sequencer; }
		}
		public PatchBank Bank {
			get { return bank; }
		}
		public MidiFile MidiFile {
			get { return midi; }
		}

		public void Start () {
			// The sequencer is given this component, which implements MidiEventsRender, as the
			// target for its messages.
			sequencer = new MidiFileSequencer(this, true, 2, 1f);
			if (loadOnAwake) {
			}
            openSoundEngine();
			initPianoPlayer();

		}
		public void LoadBank (PatchBank bank) {
			this.bank = bank;
		}
		private void LoadMidi (MidiFile midi) {
			this.midi = midi;
			// The sequencer is stopped and unloaded first so the previous song stops before the
			// new one loads.
			sequencer.Stop ();
			sequencer.UnloadMidi ();
			sequencer.LoadMidi (midi);
		}
		public void Play () {
			pauseNow = false;
			sequencer.Play ();
		}
		public void Pause () {
			pauseNow = true;
		}
		public void Resume () {
			pauseNow = false;
		}
		public void Stop () {
			// Stop also runs from OnDisable and instrumentReloadMidPlayer, so each reference is
			// null-checked.
			if (sequencer != null) {
				sequencer.Stop ();
			}
            if (pianoPlayer != null)
            {
				pianoPlayer.stopAllSoundImmediately();
            }
			pauseNow = true;
		}
		void Update () {
			if (pauseNow) {
				return;
			}

			if (sequencer.IsPlaying) {
				// Whole milliseconds are fed and the fraction is carried to the next frame, so
				// the song keeps its tempo.
				float ms = Time.deltaTime * 1000 + feedRemainderMs;
				// For example, a 16.7 ms frame with 0.5 ms carried gives 17.2. The sequencer is
				// fed 17 ms and 0.2 ms is kept.
				feedRemainderMs = ms - (int)ms;
				sequencer.FillMidiEventQueue ((int)ms, 7);
			}
		}

		public int GetTotoalTime(){
			return sequencer.EndTime;
		}
			

		/// <summary>
		/// Start play the midi file set in settings.
		/// </summary>
		public void StartPlayMidiFile () {
			string songName = PlayerPrefs.GetString ("previewSong");
			string midiPath = "ExampleMidis/" + songName + ".mid";
			// An empty saved name means no song has been chosen, so nothing loads or plays.
			if (songName.Length > 0) {
				midiSource.streamingAssetPath = midiPath;
			} else {
				return;
			}
			midiSource.isFromExternalStorage = false;
			LoadMidi (new MidiFile (midiSource));
			StartCoroutine (reloadMidiPlayer ());
		}

		/*
		 * Render the midi message
		 */
		public void render (MidiMessage midiMessage) {
			// Only note on and note off are acted on; other messages are ignored. data1 is the key
			// and data2 the velocity.
			if (midiMessage.isNoteOn ()) {
				pianoPlayer.playNote4Auto (midiMessage.data1, midiMessage.data2);
			} else if (midiMessage.isNoteOff ()) {
				pianoPlayer.stopNote4Auto (midiMessage.data1);
			}
        }

		public void OnSecondsUpdate (int currentTimeMills) {
			
		}

		public void OnSequencerPlaybackStop () {
			Debug.Log ("Play Back Stop");
		}

        private void openSoundEngine()
        {
            SoundEnginePlugin soundengine = PluginFactory.GetPlugin<SoundEnginePlugin>();
            soundengine.OpenSoundEngine();
        }

        private void initPianoPlayer()
        {
            pianoPlayer = SoundFactory.GetSoundPlayer(null);
            pianoPlayer.loadSounds(this);
        }

        IEnumerator reloadMidiPlayer()
		{
            int programId = PlayerPrefs.GetInt("SoundInstrProgram", 0);
            if (pianoPlayer != null)
            {
                Debug.Log("reload Midi player: " + programId + " old: " + pianoPlayer.getProgramId());
            }
            // Sounds are reloaded when the saved instrument program differs or OnDisable flagged a
            // load as interrupted. This component is passed as the load callback.
            if (pianoPlayer != null && (pianoPlayer.getProgramId() != programId || pianoPlayer._needReload))
            {
                mScreenManager.ShowProgressBar();
                pianoPlayer.releaseSounds();
                pianoPlayer = SoundFactory.GetSoundPlayer(this);
                pianoPlayer.loadSounds(this);
            }
			else if(isActiveAndEnabled){
				mScreenManager.ShowProgressBar ();
                while (!pianoPlayer._isSoundLoaded)
				{
					yield return new WaitForSeconds(0.3f);
				}
				mScreenManager.DismissProgressBar ();
				loadFinish();
			}
            yield return null;
		}

		public void loadUpdate(int maxProgress, int currentProgress)
		{
		}

		public void loadFinish()
		{
            Debug.Log("Load Finish");
			mScreenManager.DismissProgressBar ();
			// Playback starts only if the component is still active when loading ends.
			if(isActiveAndEnabled){
				Play ();
			}
		}

		public void instrumentReloadMidPlayer(){
			// Stopping first silences sounding notes before the sounds may be released.
			Stop ();
			StartCoroutine (reloadMidiPlayer ());
		}

        public void releasePianoPlayer()
        {
            if (pianoPlayer != null)
            {
                pianoPlayer.releaseSounds();
            }
        }

        private void OnDisable()
        {
			Stop ();
			// A disable during loading marks the player, so the next reloadMidiPlayer reloads the
			// sounds instead of polling.
			if (pianoPlayer != null && !pianoPlayer._isSoundLoaded)
			{
				pianoPlayer._needReload = true;
			}
            Debug.Log("Midiplayer Disable");
        }
    }
}
