/*
 * Parses the header, then walks each MTrk chunk collecting note events stamped with absolute ticks
 * plus the tempo changes, sorts both, converts note ticks to milliseconds and counts the note-ons
 * that share a start time. Every Read helper advances the one shared read position, so the calls
 * must run in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityMidi;

namespace AudioSynthesis.Midi {
    /// <summary>
    /// Reads a Standard MIDI File (format 0 or 1) into its note messages, merged from all tracks in
    /// time order, with their times in milliseconds following the tempo changes.
    /// </summary>
    public class MidiFile {
        public MidiMessage[] messages;
        // Time of the file's last event in milliseconds.
        public int endTime;

        /// <summary>
        /// Whole file and the shared read cursor; each Read helper moves pos past what it read.
        /// </summary>
        private byte[] data;
        private int pos;

        public MidiFile (StreamingAssetResouce source) : this (source.ReadAllBytes ()) {
        }

        public MidiFile (byte[] bytes) {
            data = bytes;
            if (ReadId () != "MThd") {
                throw new InvalidDataException ("Not a MIDI file");
            }
            // Measured from after the length field, so jumping to headerEnd skips any header bytes
            // beyond the six read here.
            int headerEnd = ReadInt (4) + pos;
            ReadInt (2); // format: 0 and 1 are read alike
            int trackCount = ReadInt (2);
            int division = ReadInt (2);
            pos = headerEnd;

            var notes = new List<KeyValuePair<long, MidiMessage>> ();
            var tempos = new List<KeyValuePair<long, int>> ();
            long lastTick = 0;
            int tracksRead = 0;
            // Chunks other than tracks are skipped.
            while (tracksRead < trackCount && pos + 8 <= data.Length) {
                string id = ReadId ();
                int end = ReadInt (4) + pos;
                if (id == "MTrk") {
                    lastTick = Math.Max (lastTick, ReadTrack (end, notes, tempos));
                    tracksRead++;
                }
                // Jumping to the chunk's declared end keeps the cursor right even when ReadTrack
                // broke off early at an end-of-track event.
                pos = end;
            }

            tempos = tempos.OrderBy (x => x.Key).ToList ();
            // OrderBy is stable, so notes at the same tick keep their track and read order; the
            // millisecond time is written into each message here.
            messages = notes.OrderBy (x => x.Key).Select (x => {
                x.Value.time = ToMs (x.Key, division, tempos);
                return x.Value;
            }).ToArray ();
            endTime = ToMs (lastTick, division, tempos);

            // For example, three note-ons at 1200 ms each get renderCount 3; note-offs keep the
            // default 1.
            foreach (var group in messages.Where (m => m.isNoteOn ()).GroupBy (m => m.time)) {
                int count = group.Count ();
                foreach (MidiMessage m in group) {
                    m.renderCount = count;
                }
            }
        }

        private long ReadTrack (int end, List<KeyValuePair<long, MidiMessage>> notes, List<KeyValuePair<long, int>> tempos) {
            long tick = 0;
            int status = 0;
            while (pos < end) {
                tick += ReadVarInt ();
                int b = data[pos];
                if (b == 0xFF) {
                    int type = data[pos + 1];
                    pos += 2;
                    int length = ReadVarInt ();
                    int next = pos + length;
                    if (type == 0x2F) {
                        break;
                    }
                    if (type == 0x51) {
                        // Three big-endian bytes of microseconds per quarter note, stored at the
                        // tick where they take effect.
                        tempos.Add (new KeyValuePair<long, int> (tick, ReadInt (3)));
                    }
                    pos = next;
                } else if (b == 0xF0 || b == 0xF7) {
                    pos++;
                    int length = ReadVarInt ();
                    pos += length;
                } else {
                    // Without a status byte the event reuses the last one (running status).
                    if ((b & 0x80) != 0) {
                        status = b;
                        pos++;
                    }
                    int command = status & 0xF0;
                    int data1 = data[pos++];
                    // Program change (0xC0) and channel pressure (0xD0) carry a single data byte;
                    // every other channel command has two.
                    int data2 = command == 0xC0 || command == 0xD0 ? 0 : data[pos++];
                    if (command == 0x80 || command == 0x90) {
                        notes.Add (new KeyValuePair<long, MidiMessage> (tick, new MidiMessage (command, data1, data2)));
                    }
                }
            }
            return tick;
        }

        private static int ToMs (long tick, int division, List<KeyValuePair<long, int>> tempos) {
            // With SMPTE division 0xE728 the high byte as sbyte is -25, times 40 ticks a frame
            // gives 1000 ticks a second, so tick 500 is 500 ms.
            if ((division & 0x8000) != 0) {
                // SMPTE division: frames a second times ticks a frame.
                return (int)Math.Round (tick * 1000.0 / (-(sbyte)(division >> 8) * (division & 0xFF)));
            }
            double ms = 0;
            long from = 0;
            int microsPerQuarter = 500000;
            foreach (var tempo in tempos) {
                if (tempo.Key >= tick) {
                    break;
                }
                // Example: division 480, no change before tempo 250000 at tick 960; tick 1440
                // gives 960 ticks at 500000 (1000 ms) plus 480 at 250000 (250 ms), 1250 ms.
                ms += (tempo.Key - from) * (double)microsPerQuarter / division / 1000;
                from = tempo.Key;
                microsPerQuarter = tempo.Value;
            }
            ms += (tick - from) * (double)microsPerQuarter / division / 1000;
            return (int)Math.Round (ms);
        }

        private string ReadId () {
            string id = System.Text.Encoding.ASCII.GetString (data, pos, 4);
            pos += 4;
            return id;
        }

        private int ReadInt (int bytes) {
            int value = 0;
            for (int i = 0; i < bytes; i++) {
                value = (value << 8) | data[pos++];
            }
            return value;
        }

        /// <summary>
        /// Seven bits per byte, high bit set on all but the last; for example 0x81 0x00 reads as
        /// 128.
        /// </summary>
        private int ReadVarInt () {
            int value = 0;
            int b;
            do {
                b = data[pos++];
                value = (value << 7) | (b & 0x7F);
            } while ((b & 0x80) != 0);
            return value;
        }
    }
}
