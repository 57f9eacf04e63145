namespace AudioSynthesis.Midi {
    /// <summary>
    /// A note message of a MIDI file: time in milliseconds from the start, command (0x80 or 0x90),
    /// data1 the key and data2 the velocity.
    /// </summary>
    public class MidiMessage {
        public int time;
        public int command;
        public int data1;
        public int data2;
        // How many notes start at the same time as this one, itself included.
        public int renderCount = 1;
        public bool notePlayAutomatic;
        public bool noteForUserTouch;

        public MidiMessage (int command, int data1, int data2) {
            this.command = command;
            this.data1 = data1;
            this.data2 = data2;
        }

        public bool isNoteOn () {
            return command == 0x90 && data2 > 0;
        }

        // A note-on of velocity 0 ends the note too.
        public bool isNoteOff () {
            return command == 0x80 || (command == 0x90 && data2 == 0);
        }
    }
}
