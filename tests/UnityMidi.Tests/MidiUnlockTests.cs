using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class MidiUnlockTests : MidiScreenTest
    {
        [Fact]
        public void BelowLevel30TheScreensDialogUnlocksMidiWithGold()
        {
            StartServer();
            Guest(29);
            BuildMidiScreen();
            var dialog = midi.Midi.GetComponentInChildren<UnlockMidi>();
            Assert.True(dialog != null);

            Expect("buySuccess", () =>
            {
                dialog.OnUnlockBtnClick();
                // The progress bar is up while the unlock request is in flight.
                Assert.Equal(1, screen.mProgressBarParent.childCount);
            });
            Frames(1);
            // A destroyed Unity object compares equal to null, so this checks the dialog was
            // removed and the bar cleared.
            Assert.True(dialog == null && screen.mProgressBarParent.childCount == 0);
            Assert.True(Stored().midiUnlock);
            Assert.Equal(1000 - GameServer.MIDI_UNLOCK_PRICE, Stored().coinsCount);
        }

        [Fact]
        public void TooLittleGoldIsRefusedAndNoOfferAtLevel30OrWhenUnlocked()
        {
            StartServer();
            int uid = Guest(29);
            // Spends some of the guest's gold directly on the server, so the following unlock
            // request is refused with goldNotEnough.
            Server("gold/donotcallthisConsumeGold?gold_num=300&uid=" + uid);
            BuildMidiScreen();
            var dialog = midi.Midi.GetComponentInChildren<UnlockMidi>();

            Expect("goldNotEnough", dialog.OnUnlockBtnClick);
            Frames(1);
            Assert.True(dialog != null && screen.mProgressBarParent.childCount == 0);
            Assert.False(Stored().midiUnlock);
            Assert.Equal(1000, Stored().coinsCount);

            foreach (var (level, unlocked) in new[] { (30, false), (3, true) })
            {
                DataServicePlayer.getInstance().UpdateLevel(level);
                DataServicePlayer.getInstance().UpdateUnlockMIDI(unlocked);
                // Each clone starts up with the level and unlock flag just stored; the Single
                // check shows neither adds another dialog.
                UnityEngine.Object.Instantiate(midi.gameObject);
                Frames(1);
                Assert.Single(midi.Midi.GetComponentsInChildren<UnlockMidi>(true));
            }
        }
    }
}
