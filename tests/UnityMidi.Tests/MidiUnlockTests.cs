using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class MidiUnlockTests : MidiScreenTest
    {
        // A new server account (1000 gold) as the local player.
        static int Guest(int level)
        {
            int uid = JsonDocument.Parse(Server("regist?type=imei")).RootElement.GetProperty("uid").GetInt32();
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = uid, level = level, coinsCount = 1000 });
            return uid;
        }

        [Fact]
        public void BelowLevel30TheScreenOffersTheUnlockAndGoldUnlocksMidi()
        {
            StartServer();
            Guest(29);
            var login = Add<LoginController>("Login");
            BuildMidiScreen();
            var dialog = midi.Midi.GetComponentInChildren<UnlockMidi>();
            Assert.True(dialog != null);
            Assert.Same(screen, dialog.mScreenManager);

            login.TestUnlockMidiByGold();
            Until(() => Stored().midiUnlock);
            Assert.Equal(1000 - GameServer.MIDI_UNLOCK_PRICE, Stored().coinsCount);
        }

        [Fact]
        public void NoOfferAtLevel30OrWhenUnlockedAndTooLittleGoldIsRefused()
        {
            StartServer();
            int uid = Guest(30);
            Server("gold/donotcallthisConsumeGold?gold_num=300&uid=" + uid);
            var login = Add<LoginController>("Login");
            BuildMidiScreen();
            Assert.True(midi.Midi.GetComponentInChildren<UnlockMidi>() == null);

            var (log, console) = (new StringWriter(), Console.Out);
            Console.SetOut(log);
            login.TestUnlockMidiByGold();
            try { Until(() => log.ToString().Contains("midi_func status: 140 result: False")); }
            finally { Console.SetOut(console); }
            Assert.False(Stored().midiUnlock);
            Assert.Equal(1000, Stored().coinsCount);

            DataServicePlayer.getInstance().UpdateLevel(3);
            DataServicePlayer.getInstance().UpdateUnlockMIDI(true);
            UnityEngine.Object.Instantiate(midi.gameObject);
            Frames(1);
            Assert.True(midi.Midi.GetComponentInChildren<UnlockMidi>() == null);
        }
    }
}
