/*
 * Tests two small scene helpers and two effects. SimpleObjectPool clones its prefab, hands back
 * returned clones before making new ones, and destroys objects it did not make. Thunder puts a
 * light at a particle's position for about half a second. Flower's switch methods set the
 * Animator's "State" integer.
 */
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class PoolTests : GameTest
    {
        [Fact]
        public void PoolHandsOutClonesReusesReturnedOnesAndDestroysOthers()
        {
            var pool = Add<SimpleObjectPool>("Pool");
            var prefabs = Child("Prefabs");
            pool.prefab = Child("Item", prefabs);
            // The template is deactivated, yet the clone comes out active in the hierarchy, so
            // GetObject activates what it hands out.
            prefabs.SetActive(false);
            root.SetActive(true);
            var item = pool.GetObject();
            Assert.True(item.activeInHierarchy && item.name == "Item(Clone)");
            pool.ReturnObject(item);
            Assert.False(item.activeSelf);
            Assert.Same(item, pool.GetObject());
            Assert.NotSame(item, pool.GetObject());
            var other = Child("Other");
            pool.ReturnObject(other);
            Frames(1);
            // Destroy takes effect at the end of the frame, hence the frame before the null check.
            Assert.True(other == null);
        }

        [Fact]
        public void ThunderLightsEachStrikeForHalfASecondAndFlowerSwitchesState()
        {
            var thunder = Add<Thunder>("Thunder");
            thunder.s = Add<ParticleSystem>("Strikes");
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            thunder.thunderL = Add<Light>("Light", prefabs);
            var flower = Add<Flower>("Flower");
            flower.anim = flower.gameObject.AddComponent<Animator>();
            root.SetActive(true);
            int Lit() => thunder.gameObject.GetComponentsInChildren<Light>(true).Length;

            // One particle at (1,2,3) gives one light at that local position.
            thunder.s.SetParticles(new[] { new ParticleSystem.Particle { position = new Vector3(1, 2, 3) } }, 1);
            Frames(1);
            var first = thunder.GetComponentInChildren<Light>();
            Assert.Equal(new Vector3(1, 2, 3), first.transform.localPosition);
            Seconds(0.45f);
            Assert.Equal(1, Lit());
            Seconds(0.1f);
            // By 0.55 s the first light is gone, but a new one is lit for the particle still
            // present. Once the particles are cleared, half a second later no light or child is
            // left.
            Assert.True(first == null && Lit() == 1);
            thunder.s.SetParticles(new ParticleSystem.Particle[0], 0);
            Seconds(0.5f);
            Assert.Equal((0, 0), (Lit(), thunder.transform.childCount));

            int State(System.Action a) { a(); return flower.anim.GetInteger("State"); }
            // The result depends on the current state: songlist from the start gives 1, songlist
            // again gives 3, chapter gives 2, and songlist after that gives 3.
            Assert.Equal(new[] { 1, 3, 2, 3 }, new[] { State(flower.switchStateSonglist), State(flower.switchStateSonglist),
                State(flower.switchStateChapter), State(flower.switchStateSonglist) });
        }
    }
}
