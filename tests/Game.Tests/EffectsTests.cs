/*
 * Runs effects, the follow camera and audio on the live client, and checks them through
 * transforms, camera offsets and AudioSources. The effect test spawns and removes its own wolf,
 * and the camera test moves the hero back where it was. The audio test leaves Green Valley inside
 * a try block and returns there in finally, so later tests start on the same map.
 */
using UnityEngine;
using Xunit;

// Effects played on units in the world, the follow camera and its shake, the map's music and sounds.
public class EffectsTests
{
    [Fact]
    public void AnEffectRidesOnItsUnitAndGoesWhenItsArtIsMissing()
    {
        CreatureController wolf = UnitRuntimeTests.SpawnCreature(new Vector3(1, 0, 2), 100);
        EffectManager effects = EffectManager.Instance;
        long follow = effects.PlayEffect(wolf, "sfx_hit", wolf.gameObject, true);
        long placed = effects.PlayEffect(wolf, "sfx_bite", wolf.gameObject, false);
        // Effect ids come from a counter: the second effect played gets the first one's id plus 1.
        Assert.Equal(follow + 1, placed);
        Assert.True(effects.HasEffect(follow));
        // A following effect is parented to the unit's transform, while a placed one only copies
        // the unit's position.
        Assert.Same(wolf.transform, effects.GetEffectTransform(follow).parent);
        Assert.Equal(wolf.transform.position, effects.GetEffectTransform(placed).position);
        // Both effects lack art, so both must be gone within the RunUntil limit of 5.
        Assert.True(Client.RunUntil(() => !effects.HasEffect(follow) && !effects.HasEffect(placed), 5), "the effects without art stayed");
        UnitRuntimeTests.Remove(wolf);
    }

    [Fact]
    public void TheCameraFollowsTheHeroAndAShakeOffsetsItUntilItSettles()
    {
        Client.EnterWorld();
        CameraController camera = Camera.main.GetComponent<CameraController>();
        Assert.NotNull(camera);
        Transform hero = Hero.MyHero.Controller.transform;
        Client.Stand();
        Client.Frames(2);
        Vector3 before = Camera.main.transform.position;
        hero.position += new Vector3(3, 0, 0);
        Client.Frames(2);
        // After two frames the camera must have moved the same 3 units along x as the hero, within
        // 0.01.
        Assert.True(Vector3.Distance(before + new Vector3(3, 0, 0), Camera.main.transform.position) < 0.01f, Camera.main.transform.position.ToString());
        hero.position -= new Vector3(3, 0, 0);

        SShakeScreen shake = new SShakeScreen();
        shake.bOpened = true;
        shake.count = 1;
        shake.time = 0.2f;
        shake.swing = 1;
        shake.vecDirection = Vector3.up;
        EffectManager.Instance.OpenSfxShakeScreen(shake);
        // The shake is one upward swing of 0.2 seconds. Four frames in, the offset must be above
        // zero, and once the shake ends it must come back to exactly zero.
        Client.Frames(4);
        Assert.True(camera.m_CameraOffset.y > 0, camera.m_CameraOffset.ToString());
        Assert.True(Client.RunUntil(() => camera.m_CameraOffset == Vector3.zero, 5), "the shake did not settle");
    }

    // resource_sound_info: Green Valley's music plays, and its river sounds at its place in the map
    // until the hero leaves for a map with no sounds (the Bat Cave), and again on his return.
    [Fact]
    public void TheMapsMusicAndSoundsPlay()
    {
        Client.EnterWorld();
        AudioSource music = AudioController.Instance.transform.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("bgm_green_valley", music.clip.name);
        AudioSource river = GameObject.Find("env_river").GetComponent<AudioSource>();
        Assert.Equal(new Vector3(20, 0, 25), river.transform.position);
        Assert.True(river.isPlaying);
        Assert.Equal("env_river", river.clip.name);
        try
        {
            DungeonTests.Enter(9021, "batcave", "Bat Cave");
            // The Bat Cave has no sounds, so the river stops on the way in and plays again after
            // the return in finally.
            Assert.False(AudioController.IsPlaying("env_river"));
        }
        finally
        {
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
        Assert.True(AudioController.IsPlaying("env_river"));
    }
}
