/*
 * Drives the 3D play field: a PlayingController, a BallPool whose first prefab is the note ball
 * followed by three animation prefabs, and a LineCollider3D trigger. Ball takes an invisible ball
 * from the pool, gives it a note-on message and places it, as the player scene would. The tests
 * check falling speed and pausing, and that balls go back to the pool below the dead line. They
 * also check that the animation is picked by render count and which notes the line sounds.
 */
using System.Linq;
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
            controller = Add<PlayingController>("GameController");
            controller.gameObject.tag = "GameController";
            pool = controller.mBallPool = Add<BallPool>("BallPool");
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            var ball = Add<NoteBall3D>("NoteBall", prefabs).gameObject;
            ball.tag = "NoteBall";
            ball.AddComponent<SphereCollider>();
            // Order matters: the ball comes first, and a render count of 2 leads to the Anim2
            // clone found below.
            pool.prefabs = new[] { ball, Child("Anim1", prefabs), Child("Anim2", prefabs), Child("Anim3", prefabs) };
            line = Add<LineCollider3D>("Line");
            line.gameObject.AddComponent<BoxCollider>();
            line.mPlayingController = controller;
            root.SetActive(true);
            Frames(1);
        }

        // A ball as the player scene sends it: placed, with its note.
        NoteBall3D Ball(float y, int key, bool auto, int renderCount = 1)
        {
            var ball = pool.GetObject(BallPool.BoolType.Invisible).GetComponent<NoteBall3D>();
            // 0x90 is the MIDI note-on status with velocity 100. Automatic and user-touch flags
            // are always set opposite.
            ball.setNoteMessage(new MidiMessage(0x90, key, 100) { notePlayAutomatic = auto, noteForUserTouch = !auto, renderCount = renderCount });
            ball.transform.position = new Vector3(2, y, 0);
            return ball;
        }

        /// <summary>
        /// Used to show a ball went back to the pool: the one just returned is the one handed out
        /// next.
        /// </summary>
        GameObject Reused() => pool.GetObject(BallPool.BoolType.Invisible);

        [Fact]
        public void BallsFallUnlessPausedAndGoBackBelowTheDeadLineMissingTouchNotes()
        {
            BuildPlayField();
            var touch = Ball(1, 60, false);
            var auto = Ball(1.1f, 64, true);
            Frames(1);
            // Fall per frame is 5 × game speed / 60; at speed 1 that is 1/12 ≈ 0.0833 per frame.
            float step = 5 * StartMenuController.GetGameSpeed() / 60;
            Assert.Equal(1 - step, touch.transform.position.y, 4);
            controller.mPaused = true;
            // Paused frames leave the ball where it was.
            Frames(3);
            Assert.Equal(1 - step, touch.transform.position.y, 4);
            controller.mPaused = false;
            Frames(12);
            // The touch ball started 0.1 lower, so it passes the dead line two frames before the
            // automatic one. Only the touch note counts as missed.
            Assert.True(!touch.gameObject.activeSelf && auto.gameObject.activeSelf);
            Frames(2);
            Assert.False(auto.gameObject.activeSelf);
            Assert.Equal(1, controller.mMissedCount);
            Assert.Same(auto.gameObject, Reused());
        }

        [Fact]
        public void DestroyPlacesTheAnimationForItsRenderCountAndTheLineSoundsAutomaticNotes()
        {
            BuildPlayField();
            var ball = Ball(3, 60, false, 2);
            Frames(1);
            ball.destroy();
            Assert.False(ball.gameObject.activeSelf);
            // The animation clone for render count 2 is placed where the ball was destroyed.
            var anim = System.Array.Find(pool.gameObject.GetComponentsInChildren<Transform>(false), t => t.name == "Anim2(Clone)").gameObject;
            Assert.Equal(ball.transform.position, anim.transform.position);
            Seconds(1.1f);
            // The animation switches itself off within about a second, and the ball is back in the
            // pool.
            Assert.False(anim.activeSelf);
            Assert.Same(ball.gameObject, Reused());

            var touch = Ball(0.5f, 62, false);
            var auto = Ball(0.5f, 67, true);
            // SendMessage calls the trigger handler directly, without a physics step. The touch
            // ball stays for the player, while the automatic one sounds at its velocity 100 and is
            // returned.
            line.gameObject.SendMessage("OnTriggerEnter", touch.GetComponent<Collider>());
            line.gameObject.SendMessage("OnTriggerEnter", auto.GetComponent<Collider>());
            Assert.True(touch.gameObject.activeSelf && !auto.gameObject.activeSelf);
            Assert.Equal((67, 100), (SoundPlayer.PlayedNotes.Single().key, SoundPlayer.PlayedNotes[0].velocity));
            Assert.Same(auto.gameObject, Reused());
        }
    }
}
