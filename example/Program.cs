using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: opens a scene (MainMenu unless the first argument names another), presses the menu's
/// Level 1 button as a player would, and plays for a number of seconds (the second argument, 60 by
/// default) with scripted input: steering under the nearest enemy, holding fire, and firing the overdrive
/// whenever the meter is full. It prints each scene change and, once a second, what the HUD shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MainMenu";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;
        Scenes.Start(scene);
        Console.WriteLine("scene " + scene);
        int frames = (int)(seconds * 60f);
        for (int frame = 1; frame < frames && !Engine.HasQuit; frame++)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                // The menu's Level 1 button, pressed after a second.
                if (frame == 60)
                    GameObject.Find("MainMenu").GetComponent<MainMenu>().LoadLevel1();
            }
            else
            {
                Play(frame);
            }
            string before = SceneManager.GetActiveScene().name;
            Engine.Step();
            if (SceneManager.GetActiveScene().name != before)
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            if (frame % 60 == 0)
                PrintHud(frame / 60);
        }
    }

    /// <summary>Steers under the nearest enemy (or sweeps when there is none) and holds fire.</summary>
    private static void Play(int frame)
    {
        GameObject player = GameObject.Find("Player1");
        float target = (float)Math.Sin(frame / 120.0) * 20f;
        float nearest = float.MaxValue;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            float distance = Vector3.Distance(enemy.transform.position, player.transform.position);
            if (distance < nearest && Math.Abs(enemy.transform.position.x) < 27f && enemy.transform.position.y < 20f)
            {
                nearest = distance;
                target = enemy.transform.position.x;
            }
        }
        Engine.SetAxis("Horizontal", Math.Clamp((target - player.transform.position.x) * 0.5f, -1f, 1f));
        Engine.SetAxis("Vertical", (-9f - player.transform.position.y) * 0.5f);
        Engine.SetAxis("Fire", 1f);
        GameObject hud = GameObject.Find("HUD");
        bool full = hud != null && hud.GetComponent<UIController>().CanUseOverDrive();
        Engine.SetAxis("Overdrive", full ? 1f : 0f);
    }

    private static void PrintHud(int second)
    {
        GameObject hud = GameObject.Find("HUD");
        GameObject player = GameObject.Find("Player1");
        if (hud == null || player == null)
        {
            Console.WriteLine($"{second,3}s {SceneManager.GetActiveScene().name}");
            return;
        }
        UIController ui = hud.GetComponent<UIController>();
        PlayerProjectiles weapon = player.GetComponent<PlayerProjectiles>();
        Console.WriteLine($"{second,3}s {SceneManager.GetActiveScene().name} score {GameObject.FindGameObjectWithTag("PlayerScore").GetComponent<Text>().text}" +
            $" lives {Build.Get<int>(ui, "playerCurrentLives")} health {Build.Get<float>(ui, "playerCurrentHealth"):0}" +
            $" overdrive {ui.GetCurrentOverdriveAmount():0} pods {Build.Get<int>(ui, "playerCurrentPods")}" +
            $" weapon {weapon.GetBulletType()} {weapon.GetBulletLevel()} ship level {ui.GetCurrentShipLevel()}");
    }
}
