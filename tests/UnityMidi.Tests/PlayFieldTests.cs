using AudioSynthesis.Midi;
using SoundPlugin;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class PlayFieldTests : GameTest
    {
        PlayingController controller;
        BallPool pool;
        LineCollider3D line;

        void BuildPlayField()
        {
            SoundPlayer.PlayedNotes.Clear();
            controller = Add<PlayingController>("GameController");
            controller.gameObject.tag = "GameController";
            pool = controller.mBallPool = Add<BallPool>("BallPool");
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            var ball = Add<NoteBall3D>("NoteBall", prefabs).gameObject;
            ball.tag = "NoteBall";
            ball.AddComponent<SphereCollider>();
            pool.prefabs = new[] { ball, Child("Anim1", prefabs), Child("Anim2", prefabs), Child("Anim3", prefabs) };
            line = Add<LineCollider3D>("Line");
            line.gameObject.AddComponent<BoxCollider>();
            line.mPlayingController = controller;
            line.mBallPool = pool;
            root.SetActive(true);
            Frames(1);
        }

        NoteBall3D Ball(float y, MidiMessage message)
        {
            var ball = pool.GetObject(BallPool.BoolType.Invisible).GetComponent<NoteBall3D>();
            ball.SetNoteBallType(BallPool.BoolType.Invisible);
            ball.setNoteMessage(message);
            ball.transform.position = new Vector3(2, y, 0);
            return ball;
        }

        [Fact]
        public void BallsFallUnlessPausedAndGoBackBelowTheDeadLineMissingTouchNotes()
        {
            BuildPlayField();
            var touch = Ball(1, new MidiMessage(0x90, 60, 90) { noteForUserTouch = true });
            var auto = Ball(1.1f, new MidiMessage(0x90, 64, 90) { notePlayAutomatic = true });
            Frames(1);
            float step = 5 * StartMenuController.GetGameSpeed() / 60;
            Assert.Equal(1 - step, touch.transform.position.y, 4);
            controller.mPaused = true;
            Frames(3);
            Assert.Equal(1 - step, touch.transform.position.y, 4);
            controller.mPaused = false;
            Frames(12);
            Assert.False(touch.gameObject.activeSelf);
            Assert.True(auto.gameObject.activeSelf);
            Assert.Equal(1, controller.mMissedCount);
            Frames(2);
            Assert.False(auto.gameObject.activeSelf);
            Assert.Equal(1, controller.mMissedCount);
            Assert.Same(auto.gameObject, pool.GetObject(BallPool.BoolType.Invisible));
            Assert.Same(touch.gameObject, pool.GetObject(BallPool.BoolType.Invisible));
        }

        [Fact]
        public void DestroyReturnsTheBallAndPlacesTheAnimationForItsRenderCount()
        {
            BuildPlayField();
            var ball = Ball(3, new MidiMessage(0x90, 60, 90) { renderCount = 2 });
            Frames(1);
            Vector3 at = ball.transform.position;
            ball.destroy();
            Assert.False(ball.gameObject.activeSelf);
            GameObject anim = null;
            for (int i = 0; i < pool.transform.childCount; i++)
                if (pool.transform.GetChild(i).name == "Anim2(Clone)") anim = pool.transform.GetChild(i).gameObject;
            Assert.True(anim.activeSelf);
            Assert.Equal(at, anim.transform.position);
            Seconds(1.1f);
            Assert.False(anim.activeSelf);
            Assert.Same(ball.gameObject, pool.GetObject(BallPool.BoolType.Invisible));
        }

        [Fact]
        public void TheLineSoundsAutomaticNotesAndReturnsTheirBallsAsInvisible()
        {
            BuildPlayField();
            var player = Ball(0.5f, new MidiMessage(0x90, 62, 80) { noteForUserTouch = true });
            var auto = Ball(0.5f, new MidiMessage(0x90, 67, 100) { notePlayAutomatic = true });
            line.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
            line.gameObject.SendMessage("OnTriggerEnter", auto.GetComponent<Collider>());
            Assert.True(player.gameObject.activeSelf);
            Assert.False(auto.gameObject.activeSelf);
            Assert.Equal((67, 100), (SoundPlayer.PlayedNotes[0].key, SoundPlayer.PlayedNotes[0].velocity));
            Assert.Single(SoundPlayer.PlayedNotes);
            Assert.Same(auto.gameObject, pool.GetObject(BallPool.BoolType.Invisible));
        }
    }
}
