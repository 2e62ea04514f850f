// The race's prefabs: the player, the character balls, the campaign lap line, finish line and start boxes, the floor part and the bullet.
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// Indexed by id − 1, so the valid ids are 1..4; both arrays hold four entries.
    /// </summary>
    static readonly string[] characterNames = { "SPARK", "BOLT", "DRIFT", "BLAZE" };
    /// <summary>
    /// Coin costs per character; the first character costs 0.
    /// </summary>
    static readonly int[] characterCosts = { 0, 10, 50, 100 };

    public static void RegisterRace()
    {
        Build.Prefab("prefabs/Player", () =>
        {
            GameObject go = Build.Obj("Player");
            Player player = go.AddComponent<Player>();
            // Five separate AudioSource components on the one object, one per sound field.
            player.explodeSound = go.AddComponent<AudioSource>();
            player.boostSound = go.AddComponent<AudioSource>();
            player.bounceSound = go.AddComponent<AudioSource>();
            player.thrusterSound = go.AddComponent<AudioSource>();
            player.jumpSound = go.AddComponent<AudioSource>();
            return go;
        });
        for (int i = 1; i <= 4; i++)
        {
            // Copies the loop variable: a for loop has one shared i, so a lambda capturing i would
            // see 5 for every character once the loop ends.
            int id = i;
            Build.Prefab("prefabs/Characters/CHAR" + id, () => Character(id));
        }
        Build.Prefab("prefabs/Platforms/Campaign/LapLine", () =>
        {
            LapLine lap = Build.Add<LapLine>("LapLine");
            lap.gameObject.AddComponent<Renderer>();
            lap.lapText = Build.Text("LapText", lap.gameObject);
            return lap.gameObject;
        });
        Build.Prefab("prefabs/Platforms/Campaign/FinishLine", () =>
        {
            GameObject go = Build.Obj("FinishLine");
            go.AddComponent<Renderer>();
            return go;
        });
        Build.Prefab("prefabs/Platforms/Campaign/StartBoxes", () =>
        {
            StartBoxes boxes = Build.Add<StartBoxes>("StartBoxes");
            // Four start boxes at x −3.3, −1.1, 1.1 and 3.3, 2.2 apart and symmetric about 0.
            boxes.startBox1 = Build.Obj("StartBox1", boxes.gameObject, -3.3f).transform;
            boxes.startBox2 = Build.Obj("StartBox2", boxes.gameObject, -1.1f).transform;
            boxes.startBox3 = Build.Obj("StartBox3", boxes.gameObject, 1.1f).transform;
            boxes.startBox4 = Build.Obj("StartBox4", boxes.gameObject, 3.3f).transform;
            return boxes.gameObject;
        });
        Build.Prefab("Prefabs/FloorParts/FloorPart", () =>
        {
            FloorPart part = Build.Add<FloorPart>("FloorPart");
            GameObject go = part.gameObject;
            // The floor box is centred at y −0.5 with height 1, so its top lies at y 0; its depth
            // is one ROW_FLOOR_SIZE.
            Build.Box("Floor", go, new Vector3(0f, -0.5f, 0f), new Vector3(10f, 1f, GAMERULES.ROW_FLOOR_SIZE));
            part.tutorialText = Build.Text("TutorialText", go).gameObject;
            // The arrow and phone sit 1 unit above the floor's top.
            part.tutorialArrow = Build.Obj("TutorialArrow", go, 0f, 1f);
            part.tutorialPhone = Build.Obj("TutorialPhone", go, 0f, 1f);
            // HelpArrow is given the same arrow object FloorPart holds.
            go.AddComponent<HelpArrow>().arrow = part.tutorialArrow;
            return go;
        });
        Build.Prefab("prefabs/Bullet", () =>
        {
            Bullet bullet = Build.Add<Bullet>("Bullet");
            bullet.bulletGraphics = Build.Obj("BulletGraphics", bullet.gameObject);
            bullet.bulletGraphics.AddComponent<Renderer>();
            bullet.particles = Build.Add<ParticleSystem>("Particles", bullet.gameObject);
            bullet.explosionSound = bullet.gameObject.AddComponent<AudioSource>();
            return bullet.gameObject;
        });
    }

    /// <summary>A character ball (Ball, Character and their parts) for character id 1..4. Call it inside Engine.Build
    /// (a prefab or scene builder), as Ball's Awake reads the parts set here.</summary>
    public static GameObject Character(int id)
    {
        // Every part is made in the order below so all Ball fields are set before the object is
        // returned into Engine.Build.
        GameObject go = Build.Obj("CHAR" + id);
        go.AddComponent<Renderer>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        Ball ball = go.AddComponent<Ball>();
        ball.eyeTexture = Build.Obj("Eye", go);
        ball.eyeTexture.AddComponent<Renderer>();
        ball.playerLight = Build.Add<Light>("Light", go);
        ball.invincibleParticles = Build.Add<ParticleSystem>("InvincibleParticles", go);
        ball.trailParticles = Build.Add<ParticleSystem>("TrailParticles", go);
        ball.boostParticles = Build.Add<ParticleSystem>("BoostParticles", go);
        ball.deathParticles = Build.Add<ParticleSystem>("DeathParticles", go);
        // The ThrowParticles child is created but stored in no Ball field.
        Build.Add<ParticleSystem>("ThrowParticles", go);
        ball.trailRenderer = Build.Add<TrailRenderer>("Trail", go);
        // ShieldImage is an Image on a child of a Shield object that carries a CanvasGroup.
        ball.shieldImage = Build.Add<Image>("ShieldImage", Build.Add<CanvasGroup>("Shield", go).gameObject);
        // Character is a ScriptableObject, so it is made with CreateInstance rather than new.
        Character character = ScriptableObject.CreateInstance<Character>();
        character.name = "CHAR" + id;
        character.characterID = id;
        character.characterName = characterNames[id - 1];
        character.characterCost = characterCosts[id - 1];
        // Speed and jump force grow linearly with id: id 4 gives speed 1 + 0.3 = 1.3 and jump
        // force 1 + 0.15 = 1.15.
        character.characterSpeed = 1f + 0.1f * (id - 1);
        character.jumpForce = 1f + 0.05f * (id - 1);
        ball.character = character;
        return go;
    }
}
