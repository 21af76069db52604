/*
 * Plays levels and checks, through the running scene, how the scripts handle a carried weapon, a
 * boss orb bonus, score thresholds, plasma hits by layer and ally volleys. PlayFrom starts a
 * level, runs past its intro and stops the player's own fire, so every hit and bullet counted
 * comes from what the test sets up. Count tallies Transforms by name to count spawned clones, and
 * Build.Get pulls prefabs out of serialized fields, so the tests instantiate the same assets the
 * game uses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The slips mended in the scripts, each seen through the scene as the game plays it.</summary>
public class MendTests
{
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// FindObjectsOfType returns only active objects, so destroyed or disabled clones are not
    /// counted.
    /// </summary>
    private static int Count(string name) => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);

    /// <summary>Runs the intro out and takes the ship's fire away, so only what a test sets up fires.</summary>
    private static UIController PlayFrom(string scene)
    {
        Scenes.Start(scene);
        Engine.Run(3.5f);
        Find<PlayerProjectiles>("Player1").SetCanFire(false);
        return Find<UIController>("HUD");
    }

    [Fact]
    public void CarriedElectroWeapon_IsSetAndItsSyncEnds()
    {
        Scenes.Start("MainMenu");
        // The weapon is set in prefs before Level2 is loaded from the running menu, the way a
        // carried weapon reaches a level.
        PlayerPrefs.SetString("CurrentBulletType", "Electro Burst");
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Level2");
        Engine.Run(0.5f);
        Assert.Equal("Electro Burst", Find<PlayerProjectiles>("Player1").GetBulletType());
        Assert.True(Build.Get<bool>(Find<UIController>("HUD"), "bulletTypeSynced"));
    }

    [Fact]
    public void OrbCannonSkillBonus_CountsOnceInScoreAndInItsStats()
    {
        UIController ui = PlayFrom("Level3");
        // As SpawnManager brings the last boss in at the boss node.
        GameObject boss = Build.Get<GameObject>(GameObject.Find("SpawnManager").GetComponent<SpawnManager>(), "enemyType5");
        Object.Instantiate(boss, GameObject.Find("BossSpawnNode").transform.position, Quaternion.identity);
        Engine.Step();
        GameObject orb = GameObject.Find("OrbCannon1");
        // Steps until the orb's collider is enabled, so every hit below lands on a target that can
        // take damage.
        while (!orb.GetComponent<CircleCollider2D>().enabled)
            Engine.Step();
        int kills = 0, statsBefore = 0, statsAfter = 0;
        // The stats total is taken before the kill, so the difference isolates what destroying the
        // orb adds.
        ui.SetEndLevelT5Score(ref kills, ref statsBefore);
        int scoreBefore = ui.GetCurrentScore();
        OrbCannon cannon = orb.GetComponent<OrbCannon>();
        // A destroyed UnityEngine.Object compares as false, so the loop hits the orb until it is
        // gone.
        while (orb)
        {
            cannon.DamageEnemy(2f);
            Engine.Step();
        }
        // Three seconds lets any delayed score award land before the second reading.
        Engine.Run(3f);
        ui.SetEndLevelT5Score(ref kills, ref statsAfter);
        Assert.True(statsAfter - statsBefore > 2000);
        // Equal deltas show the bonus is added once to the score and once to the stats.
        Assert.Equal(statsAfter - statsBefore, ui.GetCurrentScore() - scoreBefore);
    }

    [Fact]
    public void ScoreThresholds_EveryFullShareBringsACrateOrALife()
    {
        UIController ui = PlayFrom("Level1");
        ui.AddToPlayerScore(500000, true);
        // 500000 brings five crates and two lives; 60000 more, 560000 in all, brings no crate, and
        // 40000 more, reaching 600000, brings the sixth, so a crate comes for each full 100000
        // only.
        Assert.Equal(5, Count("Prisoner(Clone)"));
        Assert.Equal(2, Count("ExtraLife(Clone)"));
        ui.AddToPlayerScore(60000, true);
        Assert.Equal(5, Count("Prisoner(Clone)"));
        ui.AddToPlayerScore(40000, true);
        Assert.Equal(6, Count("Prisoner(Clone)"));
    }

    [Fact]
    public void PlasmaShot_PopsACrateOnlyOffTheCutsceneLayer()
    {
        PlayFrom("Level1");
        GameObject crate = Build.Get<GameObject>(GameObject.Find("SpawnManager").GetComponent<SpawnManager>(), "itemCrate");
        GameObject plasma = Build.Get<GameObject>(Find<PlayerProjectiles>("Player1"), "plasmaBullet");
        GameObject cutsceneCrate = Object.Instantiate(crate, new Vector3(-10f, 0f, 0f), Quaternion.identity);
        // One crate sits on the Cutscene layer and the other stays on its prefab's layer, so the
        // two hits differ only by layer.
        cutsceneCrate.layer = LayerMask.NameToLayer("Cutscene");
        GameObject fieldCrate = Object.Instantiate(crate, new Vector3(10f, 0f, 0f), Quaternion.identity);
        Engine.Step();
        foreach (GameObject target in new[] { cutsceneCrate, fieldCrate })
            Object.Instantiate(plasma, target.transform.position + new Vector3(0f, -2f, 0f), Quaternion.Euler(0f, 0f, 90f));
        Engine.Run(0.2f);
        // The cutscene crate is expected to survive, while the crate on the field is popped.
        Assert.True(cutsceneCrate);
        Assert.False(fieldCrate);
    }

    [Fact]
    public void Allies_FireTheirOwnLevelsVolley()
    {
        PlayFrom("Level1");
        // Level 3, ten shots; level 4 is seen in the weapon pickups' test.
        Find<PlayerProjectiles>("Player1").SetBulletLevel(3);
        GameObject.Find("SpawnManager").GetComponent<SpawnManager>().SpawnAllies();
        // Three seconds lets the allies reach their places before firing.
        Engine.Run(3f);
        Engine.SetAxis("Fire", 1f);
        int before = Count("CannonBullet(Clone)"), after = before;
        // Steps to the first frame with new bullets and counts that frame's rise; the player's
        // fire is off, so all of them come from the allies.
        while (after == before)
        {
            Engine.Step();
            after = Count("CannonBullet(Clone)");
        }
        Engine.SetAxis("Fire", 0f);
        // Ten is the volley expected at bullet level 3.
        Assert.Equal(10, after - before);
    }
}
