// The host's part: the game's two scenes, built from its classes as the engine's scene files
// hold them, and the HUD texts and screens that the start reports.
using System.Collections.Generic;
using MarchingBytes;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public static class Level {
    public const string Name = "Level1";
    public static readonly List<(string label, TextMeshProUGUI text)> hud = new List<(string, TextMeshProUGUI)>();
    public static readonly List<(string label, GameObject screen)> screens = new List<(string, GameObject)>();

    public static void Register() {
        EngineHost.RegisterScene("MainMenu", BuildMenu);
        EngineHost.RegisterScene(Name, BuildLevel);
    }

    /// <summary>Loads the menu, then chooses this level and the difficulty and starts, as the menu does.</summary>
    public static void Start(int difficulty) {
        Register();
        SceneManager.LoadScene("MainMenu");
        var manager = Singleton<GameManagerScript>.instance;
        manager.SelectLevel(Name);
        manager.SelectDifficulty(difficulty);
        manager.StartGame();
    }

    public static GameObject Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static void BuildMenu() {
        hud.Clear();
        screens.Clear();
        var manager = new GameObject("Game Manager");
        var script = manager.AddComponent<GameManagerScript>();
        script.isPersistant = true;
        script.mainMenu = Child(manager, "Main Menu");
        screens.Add(("Main menu", script.mainMenu));
    }

    public static void BuildLevel() {
        hud.Clear();
        screens.Clear();
        var canvas = new GameObject("Canvas");
        TextMeshProUGUI Text(string label) {
            var text = Child(canvas, label).AddComponent<TextMeshProUGUI>();
            hud.Add((label, text));
            return text;
        }
        GameObject Screen(string label) {
            var screen = Child(canvas, label);
            screen.SetActive(false);
            screens.Add((label, screen));
            return screen;
        }

        var pause = new GameObject("Pause").AddComponent<PauseScript>();
        pause.pauseMenu = Screen("Pause menu");
        EngineHost.Set(pause, "defeatScreen", Screen("Defeat screen"));
        EngineHost.Set(pause, "victoryScreen", Screen("Victory screen"));
        EngineHost.Set(pause, "upgradesMenu", Screen("Upgrades menu"));

        var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        player.AddComponent<CharacterController>();
        player.AddComponent<KnockbackScript>();
        var health = player.AddComponent<PlayerHealth>();
        (health.easyHealth, health.mediumHealth, health.hardHealth, health.impoppableHealth) = (200, 150, 100, 50);
        EngineHost.Set(health, "healthText", Text("Health"));
        var currency = player.AddComponent<Currency>();
        currency.currency = 650;
        EngineHost.Set(currency, "currencyText", Text("Money"));
        EngineHost.Set(currency, "sellButtonText", Text("Sell"));

        var camera = Child(player, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 1.6f, 0);
        var dartMonkey = Child(camera, "Dart Monkey");
        dartMonkey.transform.localPosition = new Vector3(0.3f, -0.2f, 0.5f);
        var weapon = dartMonkey.AddComponent<Weapon>();
        (weapon.damage, weapon.damageCeramic, weapon.damageMoab, weapon.damageType) = (1, 1, 1, "Sharp");
        (weapon.attackCooldown, weapon.projectileVelocity, weapon.pierce) = (0.4f, 40, 2);
        weapon.spawnProjPoint = Child(dartMonkey, "Barrel").transform;
        weapon.ignoreMask = 1 << LayerMask.NameToLayer("Player");
        weapon.projectile = EngineHost.Prefab("Dart");
        var dart = weapon.projectile.AddComponent<Projectile>();
        (dart.lifeTime, dart.gravity, dart.hitRadius) = (2, false, 0.2f);

        var equipment = player.AddComponent<EquipmentScript>();
        equipment.weapons = new[] { dartMonkey };
        equipment.currentWeapon = dartMonkey;
        equipment.currentBananaFarm = new GameObject("No Banana Farm");
        var interact = player.AddComponent<InteractScript>();
        interact.interactText = Text("Interact");
        interact.purchaseText = Text("Purchase");
        var purchaseAnimation = interact.purchaseText.gameObject.AddComponent<UIAnimate>();
        purchaseAnimation.myText = interact.purchaseText;
        purchaseAnimation.rectTrans = interact.purchaseText.gameObject.AddComponent<RectTransform>();
        purchaseAnimation.animateTime = 2;
        interact.currencyScript = currency;
        interact.equipmentScript = equipment;
        interact.audioSource = player.AddComponent<AudioSource>();
        interact.interactSound = new AudioClip();

        var pop = EngineHost.Prefab("Pop");
        pop.AddComponent<DelayDestroy>().time = 0.3f;
        var red = Bloon("Red Bloon", 1, null, pop);
        var blue = Bloon("Blue Bloon", 2, red, pop);
        new GameObject("Object Pool").AddComponent<EasyObjectPool>().prefabs = new[] { red, blue };

        var spawner = new GameObject("Wave Spawner").AddComponent<WaveSpawner>();
        spawner.timeBetweenWaves = 1;
        var waves = new[] { Wave((red, 3)), Wave((blue, 2)), Wave((blue, 3), (red, 3)) };
        spawner.waves = new WaveSpawner.Wave[100]; // a wave for every round up to the last one, 100
        for (int i = 0; i < spawner.waves.Length; i++) spawner.waves[i] = waves[i % waves.Length];
        spawner.spawnPoints = new[] { Point(-2, 12), Point(0, 14), Point(2, 12) };
        spawner.waveNumberText = Text("Round");
        spawner.waveNumberTextDefeat = Text("Defeat round");
        spawner.spawnNextWaveText = Text("Next wave");
        spawner.spawnNextWaveText.text = "Press R";
        spawner.spawnNextWaveText.enabled = false;
        spawner.WaveFinishedEvent.AddListener(equipment.SpawnBananas);
    }

    static GameObject Bloon(string name, int rbe, GameObject child, GameObject pop) {
        var bloon = EngineHost.Prefab(name);
        bloon.tag = "Bloon";
        bloon.layer = LayerMask.NameToLayer("Enemy");
        var collider = bloon.AddComponent<Collider>();
        (collider.isTrigger, collider.radius) = (true, 1);
        var nav = bloon.AddComponent<NavMeshAgent>();
        nav.speed = 2;
        nav.enabled = false;
        bloon.AddComponent<AudioSource>();
        var enemy = bloon.AddComponent<Enemy>();
        (enemy.health, enemy.damage, enemy.rbe, enemy.knockBackForce) = (1, rbe, rbe, 10);
        enemy.nav = nav;
        enemy.popEffect = pop;
        enemy.bloonsToSpawn = child ? new[] { child } : new GameObject[0];
        bloon.AddComponent<OnCreateScript>();
        return bloon;
    }

    static WaveSpawner.Wave Wave(params (GameObject bloon, int count)[] groups) {
        var wave = new WaveSpawner.Wave { enemies = new WaveSpawner.EnemySpawned[groups.Length] };
        for (int i = 0; i < groups.Length; i++)
            wave.enemies[i] = new WaveSpawner.EnemySpawned { enemySpawned = groups[i].bloon.transform, count = groups[i].count };
        return wave;
    }

    static Transform Point(float x, float z) {
        var point = new GameObject("Spawn Point");
        point.transform.position = new Vector3(x, 0, z);
        return point.transform;
    }
}
