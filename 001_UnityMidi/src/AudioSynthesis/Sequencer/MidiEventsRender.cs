using AudioSynthesis.Midi;

namespace AudioSynthesis.Sequencer {
    /// <summary>
    /// Receives what a MidiFileSequencer plays: each note message when it is due, each whole second
    /// that passes (in milliseconds) and the end of the song.
    /// </summary>
    public interface MidiEventsRender {
        void render (MidiMessage midiMessage);
        void OnSecondsUpdate (int currentTimeMills);
        void OnSequencerPlaybackStop ();
    }
}
