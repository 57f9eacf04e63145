using AudioSynthesis.Midi;

namespace AudioSynthesis.Sequencer {
    /// <summary>
    /// Plays a loaded MidiFile as the caller moves it on: each FillMidiEventQueue call advances the
    /// song by the elapsed time times the speed and hands the note messages now due to the render.
    /// </summary>
    public class MidiFileSequencer {
        private MidiEventsRender render;
        private bool autoPlay;
        private float speed;

        private MidiFile midi;
        private bool playing;
        private double currentTime;
        private int nextIndex;
        private int secondsPassed;

        // gameLevel comes as the player hands it on; no note depends on it.
        public MidiFileSequencer (MidiEventsRender render, bool autoPlay, int gameLevel, float speed) {
            this.render = render;
            this.autoPlay = autoPlay;
            this.speed = speed;
        }

        public bool IsPlaying {
            get { return playing; }
        }

        // Length of the loaded song in milliseconds.
        public int EndTime {
            get { return midi == null ? 0 : midi.endTime; }
        }

        public void LoadMidi (MidiFile midi) {
            Stop ();
            this.midi = midi;
        }

        public void UnloadMidi () {
            Stop ();
            midi = null;
        }

        public void Play () {
            playing = midi != null;
        }

        // Stops and rewinds to the start of the song.
        public void Stop () {
            playing = false;
            currentTime = 0;
            nextIndex = 0;
            secondsPassed = 0;
        }

        /// <summary>
        /// Moves the song on by elapsedMs times the speed and renders the messages due, in time
        /// order, at most maxEvents of them; the rest wait for the next call.
        /// </summary>
        public void FillMidiEventQueue (int elapsedMs, int maxEvents) {
            if (!playing) {
                return;
            }
            currentTime += elapsedMs * speed;
            MidiMessage[] messages = midi.messages;
            for (int count = 0; count < maxEvents && nextIndex < messages.Length && messages[nextIndex].time <= currentTime; count++) {
                MidiMessage message = messages[nextIndex++];
                message.notePlayAutomatic = autoPlay;
                message.noteForUserTouch = !autoPlay && message.isNoteOn ();
                render.render (message);
            }
            while ((secondsPassed + 1) * 1000 <= currentTime) {
                secondsPassed++;
                render.OnSecondsUpdate (secondsPassed * 1000);
            }
            if (nextIndex >= messages.Length && currentTime >= midi.endTime) {
                playing = false;
                render.OnSequencerPlaybackStop ();
            }
        }
    }
}
