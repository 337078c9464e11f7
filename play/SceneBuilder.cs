/*
 * Builds in code the objects, components, values and button bindings that a Unity scene and its
 * inspector would otherwise supply. BuildManagers must run first. It sets the Managers singleton,
 * puts every global manager on one object that persists across scene loads, fills m_Cars and
 * creates the inactive pool prefabs. BuildScene then reads that singleton back and builds the
 * road, car, camera, environment, collectibles, HUD, screens and decor. It registers the scene's
 * environment and collectibles managers in managers.Local. BuildCar and BuildCarSelection each
 * make one model or tile per entry in m_Cars, so both depend on BuildManagers having filled it.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Does what the Unity scene held: the managers object (kept across scene loads) and scene 0, with the
    /// values an inspector held, blank placeholder art and the button bindings only a scene would have made.
    /// </summary>
    public static class SceneBuilder
    {
        //===================

        const int k_GroundLayer = 8;
        /// <summary>
        /// Tagged gives out these layer indices: 8 for the road, ramp parts and ground-block
        /// checks, 9 for obstacles, and 10 for the car root, its body and its check boxes.
        /// </summary>
        const int k_ObstaclesLayer = 9;
        const int k_CarLayer = 10;

        /// <summary>
        /// Shared between BuildManagers, which fills it, and BuildCar and BuildCarSelection, which
        /// loop over it; before BuildManagers runs it is empty, and no car models or tiles would be
        /// built.
        /// </summary>
        static List<CarData> m_Cars = new List<CarData>();

        //===================

        #region Helpers

        static GameObject Obj(string i_Name, Transform i_Parent, float i_X = 0, float i_Y = 0, float i_Z = 0)
        {
            GameObject go = new GameObject(i_Name);
            if (i_Parent != null)
            {
                // With worldPositionStays false the object keeps its local values under the new
                // parent, so the position set next is relative to i_Parent, or to the world when
                // there is none.
                go.transform.SetParent(i_Parent, false);
            }
            go.transform.localPosition = new Vector3(i_X, i_Y, i_Z);
            return go;
        }

        /// <summary>
        /// Makes a child at the parent's origin and returns only the added component; callers reach
        /// the object through its gameObject or transform.
        /// </summary>
        static T Obj<T>(string i_Name, Transform i_Parent) where T : Component
        {
            return Obj(i_Name, i_Parent).AddComponent<T>();
        }

        static BoxCollider Box(GameObject i_Go, Vector3 i_Center, Vector3 i_Size, bool i_IsTrigger)
        {
            // Each call adds another collider, so one object can carry both a solid box and a
            // trigger box, as ObstaclePrefab does.
            BoxCollider box = i_Go.AddComponent<BoxCollider>();
            box.center = i_Center;
            box.size = i_Size;
            box.isTrigger = i_IsTrigger;
            return box;
        }

        static GameObject Tagged(GameObject i_Go, string i_Tag, int i_Layer)
        {
            // Returns the same object, so tagging can wrap an Obj call inline.
            i_Go.tag = i_Tag;
            i_Go.layer = i_Layer;
            return i_Go;
        }

        static Text Label(string i_Name, Transform i_Parent)
        {
            return Obj<Text>(i_Name, i_Parent);
        }

        static Image Img(string i_Name, Transform i_Parent)
        {
            return Obj<Image>(i_Name, i_Parent);
        }

        static T Btn<T>(string i_Name, Transform i_Parent, UnityAction i_OnClick = null) where T : Button
        {
            T button = Obj<T>(i_Name, i_Parent);
            // Without i_OnClick the button gets no listener here, as with the close buttons,
            // message box buttons and car tile buttons built below.
            if (i_OnClick != null)
            {
                button.onClick.AddListener(i_OnClick);
            }
            return button;
        }

        static Button Btn(string i_Name, Transform i_Parent, UnityAction i_OnClick = null)
        {
            return Btn<Button>(i_Name, i_Parent, i_OnClick);
        }

        static Material Mat(string i_Name)
        {
            // Each call returns a new material carrying the given name, so no two renderers share
            // one.
            return new Material(i_Name);
        }

        static MeshRenderer Mesh(string i_Name, Transform i_Parent)
        {
            MeshRenderer renderer = Obj<MeshRenderer>(i_Name, i_Parent);
            renderer.material = Mat(i_Name);
            return renderer;
        }

        static CarData Car(string i_Name, CarUnlockMode i_Mode, int i_Diamonds = 0, float i_Hours = 0, int i_Ads = 0)
        {
            // CarData is a ScriptableObject, so it is made with CreateInstance. Each car gets a
            // Sprite named after it, and unlock amounts that are not passed stay 0. For example,
            // Blue Car ends with DiamondsToUnlock 100, HoursToUnlock 0 and AdsToUnlock 0.
            CarData data = ScriptableObject.CreateInstance<CarData>();
            data.name = i_Name;
            data.Sprite = new Sprite { name = i_Name };
            data.UnlockMode = i_Mode;
            data.DiamondsToUnlock = i_Diamonds;
            data.HoursToUnlock = i_Hours;
            data.AdsToUnlock = i_Ads;
            return data;
        }

        /// <summary>
        /// A model with its intact "Model" and the "Exploded Model" pieces that ExplodingObject swaps in.
        /// </summary>
        static GameObject Exploding(GameObject i_Go, int i_Pieces)
        {
            // The intact mesh is created first, so it is child 0; BuildCar puts the wheels under
            // model.transform.GetChild(0), which is this "Model".
            Mesh("Model", i_Go.transform);
            GameObject exploded = Obj("Exploded Model", i_Go.transform);
            for (int i = 0; i < i_Pieces; i++)
            {
                // Pieces sit on a two-wide grid at height 0.5: x is -0.5 or 0.5 by i % 2 and z
                // steps by i / 2, so four pieces land at (-0.5,-0.5), (0.5,-0.5), (-0.5,0.5) and
                // (0.5,0.5).
                Obj("Piece " + i, exploded.transform, (i % 2) - 0.5f, 0.5f, (i / 2) - 0.5f);
            }
            return i_Go;
        }

        static T Collectible<T>(string i_Name, Transform i_Parent, eCollectibles i_Type) where T : Collectible
        {
            // Built at z -100, before the road's start at z -50 (the road is centred at 5000 and
            // is 10100 long).
            GameObject go = Obj(i_Name, i_Parent, 0, 0, -100);
            // The collectible's own trigger is a 2 m cube raised 1 m, so its bottom rests at the
            // object's origin.
            Box(go, new Vector3(0, 1, 0), new Vector3(2, 2, 2), true);
            Mesh("Mesh", go.transform);
            Obj<ParticleSystem>("Particle System", go.transform);
            // Spans both lanes, so the car passing beside the collectible enters it.
            TriggerCheck disappear = Obj<TriggerCheck>("Disappear Trigger", go.transform);
            disappear.TagToCheck = Tags.Car;
            Box(disappear.gameObject, new Vector3(0, 1, 0), new Vector3(12, 3, 1), true);
            // The Collectible component is added after all its children exist, and its type is set
            // before SetRefs is called on it.
            T collectible = go.AddComponent<T>();
            collectible.CollectibleType = i_Type;
            collectible.SetRefs();
            return collectible;
        }

        /// <summary>
        /// Ramp asset: a slope box tilted about X rising along the road, with the ramp trigger at its foot.
        /// </summary>
        static GameObject Ramp(string i_Name, float i_Width, float i_Length)
        {
            GameObject ramp = Obj(i_Name, null);
            const float angle = 20;
            // The slope's centre lies half a length along the road, raised by sin(20°) times half
            // the length and lowered 0.25, half of the box's 0.5 thickness, so the near end's top
            // edge sits near road level. For the long ramp (length 12) that is z 6 and y ≈ 0.342 ×
            // 6 − 0.25 ≈ 1.80.
            GameObject slope = Tagged(Obj("Slope", ramp.transform, 0, Mathf.Sin(angle * Mathf.Deg2Rad) * i_Length * 0.5f - 0.25f, i_Length * 0.5f), "Untagged", k_GroundLayer);
            // Euler(-20, 0, 0) pitches the box so its far end rises; a positive angle would tip it
            // down into the road.
            slope.transform.localRotation = Quaternion.Euler(-angle, 0, 0);
            Box(slope, Vector3.zero, new Vector3(i_Width, 0.5f, i_Length), false);
            Mesh("Mesh", slope.transform);
            // The slope stays Untagged while this trigger at the ramp's origin carries the
            // RampTrigger tag; its 2 m deep box spans the ramp's full width at its foot.
            GameObject trigger = Tagged(Obj("Ramp Trigger", ramp.transform), Tags.RampTrigger.ToString(), k_GroundLayer);
            Box(trigger, new Vector3(0, 1, 0), new Vector3(i_Width, 2, 2), true);
            return ramp;
        }

        static T Screen<T>(string i_Name, Transform i_Parent, bool i_HasCloseButton) where T : MenuScreenBase
        {
            // The screen is laid out as its component is given it: a CanvasGroup on the root and a
            // "Screen" child created first, so Content can fetch it as child 0. The optional close
            // button goes under "Screen", and T is added last, once that layout exists.
            GameObject go = Obj(i_Name, i_Parent);
            go.AddComponent<CanvasGroup>();
            Transform screen = Obj("Screen", go.transform).transform;
            if (i_HasCloseButton)
            {
                Btn("Close Button", screen);
            }
            return go.AddComponent<T>();
        }

        static Transform Content(MenuScreenBase i_Screen)
        {
            // Relies on "Screen" being the first child, as Screen<T> creates it and as
            // BuildScreens does by hand for the message box.
            return i_Screen.transform.GetChild(0);
        }

        #endregion

        #region Managers

        /// <summary>
        /// The managers object, kept across scene loads, with the assets it refers to (cars, clips, pool
        /// prefabs).
        /// </summary>
        public static void BuildManagers()
        {
            Managers managers = new Managers();
            // The singleton is set before any manager exists; BuildScene and Session read it back
            // through Singleton<Managers>.Instance.
            Singleton<Managers>.Instance = managers;
            GlobalManagers global = managers.Global;

            GameObject go = new GameObject("Managers");
            // One object holds every manager component and, marked DontDestroyOnLoad, outlives
            // scene loads.
            Object.DontDestroyOnLoad(go);

            m_Cars = new List<CarData>
            {
                Car("Red Car", CarUnlockMode.Diamonds),
                Car("Blue Car", CarUnlockMode.Diamonds, i_Diamonds: 100),
                Car("Green Car", CarUnlockMode.Diamonds, i_Diamonds: 250),
                Car("Yellow Car", CarUnlockMode.Ads, i_Ads: 3),
                Car("Purple Car", CarUnlockMode.Time, i_Hours: 24),
            };
            // Only the first car, which has no diamond price, starts unlocked.
            m_Cars[0].UnlockedByDefault = true;

            global.Scene = go.AddComponent<GameSceneManager>();
            global.Storage = go.AddComponent<StorageManager>();
            // Storage gets an array built from m_Cars; the same CarData instances are later shared
            // with the car models and the selection tiles.
            global.Storage.CarsData = m_Cars.ToArray();
            global.Game = go.AddComponent<GameManager>();
            global.Level = go.AddComponent<LevelManager>();
            // 300 m at level 1, 100 m more for each level after it.
            global.Level.DistanceObjectiveByLevel = AnimationCurve.Linear(0, 300, 10, 1300);
            // Entries are keyed 0 and 1000 and name pool types; only the 1000 entry adds LongRamp.
            global.Level.ObstaclesByLevel = new Dictionary<int, List<ePoolType>>
            {
                { 0, new List<ePoolType> { ePoolType.Obstacle, ePoolType.ShortRamp } },
                { 1000, new List<ePoolType> { ePoolType.Obstacle, ePoolType.LongRamp, ePoolType.ShortRamp } },
            };
            global.HUD = go.AddComponent<HUDManager>();
            global.HUD.HighsScoreFlagPositions = new Vector2(-200, 200);
            global.Menu = go.AddComponent<MenuManager>();
            // The AudioSource goes on the same object as SoundManager, added before it.
            go.AddComponent<AudioSource>();
            global.Sound = go.AddComponent<SoundManager>();
            global.Sound.DiamondPickUp = new AudioClip { name = "DiamondPickUp" };
            global.Sound.NitroPickUp = new AudioClip { name = "NitroPickUp" };
            global.Sound.ShieldPickUp = new AudioClip { name = "ShieldPickUp" };
            global.Sound.Exploding = new AudioClip { name = "Exploding" };
            global.Sound.PassingHighscore = new AudioClip { name = "PassingHighscore" };
            global.Sound.CompletingLevel = new AudioClip { name = "CompletingLevel" };
            global.Pool = go.AddComponent<PoolManager>();
            // Each pool entry pairs a type with one inactive prefab and a count: 20 air diamonds,
            // 10 obstacles and 2 of each ramp. The long ramp is 8 wide and 12 long, the short one
            // 3 wide and 10 long.
            global.Pool.Pools = new List<PoolItem>
            {
                new PoolItem { Type = ePoolType.Diamonds, Prefab = AirDiamondPrefab(), Amount = 20 },
                new PoolItem { Type = ePoolType.Obstacle, Prefab = ObstaclePrefab(), Amount = 10 },
                new PoolItem { Type = ePoolType.LongRamp, Prefab = Asset(Ramp("Long Ramp", 8, 12)), Amount = 2 },
                new PoolItem { Type = ePoolType.ShortRamp, Prefab = Asset(Ramp("Short Ramp", 3, 10)), Amount = 2 },
            };
            global.Input = go.AddComponent<InputManager>();
            global.Ads = go.AddComponent<AdsMediationManager>();
            global.Analytics = go.AddComponent<AnalyticsManager>();
            global.Notifications = go.AddComponent<NotificationsManager>();
            global.IAP = go.AddComponent<iAPManager>();
            global.Social = go.AddComponent<SocialManager>();
            global.RemoteSettings = go.AddComponent<GameRemoteSettings>();
        }

        /// <summary>
        /// Pool prefabs are assets: inactive and kept across scene loads.
        /// </summary>
        static GameObject Asset(GameObject i_Go)
        {
            // Inactive, so the prefab's own components stay idle, and Session's scans for active
            // objects pass over it.
            i_Go.SetActive(false);
            Object.DontDestroyOnLoad(i_Go);
            return i_Go;
        }

        static GameObject AirDiamondPrefab()
        {
            Collectible_Diamond diamond = Collectible<Collectible_Diamond>("Air Diamond", null, eCollectibles.Diamonds);
            // Built the same way as the scene's diamond collectible, but flagged AirDiamond and
            // kept as an inactive prefab.
            diamond.AirDiamond = true;
            return Asset(diamond.gameObject);
        }

        static GameObject ObstaclePrefab()
        {
            GameObject go = Tagged(Obj("Obstacle", null), Tags.Obstacle.ToString(), k_ObstaclesLayer);
            // The solid box and the slightly larger trigger share a centre, so the trigger reaches
            // 0.1 m beyond each face.
            Box(go, new Vector3(0, 1, 0), new Vector3(2, 2, 2), false);
            // The trigger tells the obstacle when the car has passed it.
            Box(go, new Vector3(0, 1, 0), new Vector3(2.2f, 2.2f, 2.2f), true);
            // Four exploded pieces; the obstacle type and SetRefs come only after the model
            // children exist.
            ObstacleBehaviour obstacle = Exploding(go, 4).AddComponent<ObstacleBehaviour>();
            obstacle.ObstacleType = ePoolType.Obstacle;
            obstacle.SetRefs();
            return Asset(go);
        }

        #endregion

        #region Scene 0

        /// <summary>
        /// Scene 0: road, car, camera, refs, environment, collectibles, HUD, screens and decor.
        /// </summary>
        public static void BuildScene()
        {
            Managers managers = Singleton<Managers>.Instance;
            GlobalManagers global = managers.Global;

            // One long static road under the ground blocks, which are its visible pieces.
            GameObject road = Tagged(Obj("Road", null, 0, -0.5f, 5000), Tags.Ground.ToString(), k_GroundLayer);
            // Centred at y -0.5 with height 1, so its top is at y 0. Centred at z 5000 with length
            // 10100, it spans z -50 to 10050 and is 20 wide.
            Box(road, Vector3.zero, new Vector3(20, 1, 10100), false);

            // The car is built before the refs object that points at it.
            CarBehaviour car = BuildCar();

            CameraBehaviour camera = Obj<CameraBehaviour>("Main Camera", null);
            camera.transform.position = new Vector3(0, 4, -8);
            camera.OffsetBySpeed = new Vector2(0, 3);
            // The shake object is a child of the camera, and its transform is handed over as
            // CameraTransform.
            camera.CameraTransform = Obj("Camera Shake", camera.transform).transform;
            camera.ConfettiParticles = Obj<ParticleSystem>("Confetti", camera.transform);

            GameManagerRefs refs = Obj<GameManagerRefs>("Game Refs", null);
            refs.Car = car;
            refs.Camera = camera;

            GameObject environment = Obj("Environment", null);
            EnvironmentManager environmentManager = environment.AddComponent<EnvironmentManager>();
            environmentManager.ExplosionRadius = 10;
            environmentManager.BackgroundMaterial = Mat("Background");
            environmentManager.Colors = new Color[] { new Color(0.4f, 0.7f, 1, 1), new Color(1, 0.6f, 0.4f, 1), new Color(0.6f, 0.4f, 0.9f, 1) };
            // The refs component is added before the ground blocks because each block's check box
            // takes its depth from GroundBlockSpacing.
            EnvironmentManagerRefs environmentRefs = environment.AddComponent<EnvironmentManagerRefs>();
            Transform groundParent = Obj("Ground Parent", environment.transform).transform;
            // Four ground blocks, each with a mesh and a Car Check trigger 10 wide and 4 high,
            // raised 1 m and as deep as the block spacing.
            for (int i = 0; i < 4; i++)
            {
                GameObject block = Obj("Ground Block " + i, groundParent);
                Mesh("Mesh", block.transform);
                GameObject check = Tagged(Obj("Car Check", block.transform), "Untagged", k_GroundLayer);
                check.AddComponent<CarCheck>();
                Box(check, new Vector3(0, 1, 0), new Vector3(10, 4, environmentRefs.GroundBlockSpacing), true);
            }
            Obj("End Flag", environment.transform, 5, 0, 0);
            Obj("High Score Flag", environment.transform, -5, 0, 0);
            // SetRefs runs once the blocks and both flags exist.
            environmentRefs.SetRefs();
            // The environment and collectibles managers belong to the scene, so they are
            // registered in managers.Local rather than Global.
            managers.Local.Environment = environmentManager;

            GameObject collectibles = Obj("Collectibles", null);
            CollectiblesManager collectiblesManager = collectibles.AddComponent<CollectiblesManager>();
            // An empty array means no collectible type is disabled.
            collectiblesManager.DisabledCollectibles = new eCollectibles[0];
            CollectiblesManagerRef collectiblesRef = collectibles.AddComponent<CollectiblesManagerRef>();
            // One scene instance per collectible type, each parked at z -100 like the air diamond
            // prefab.
            collectiblesRef.Diamonds = Collectible<Collectible_Diamond>("Diamonds", collectibles.transform, eCollectibles.Diamonds);
            collectiblesRef.Nitro = Collectible<Collectible_Other>("Nitro", collectibles.transform, eCollectibles.Nitro);
            collectiblesRef.Shield = Collectible<Collectible_Other>("Shield", collectibles.transform, eCollectibles.Shield);
            collectiblesRef.Fuel = Collectible<Collectible_Other>("Fuel", collectibles.transform, eCollectibles.Fuel);
            managers.Local.Collectibles = collectiblesManager;

            BuildHUD();
            BuildScreens(global);

            Obj<WWWHelper>("WWWHelper", null);
            ImageToggle toggle = Obj<ImageToggle>("ImageToggle", null);
            toggle.OnImage = Img("On Image", toggle.transform);
            toggle.OffImage = Img("Off Image", toggle.transform);
            // Of the toggle's two images, only the off image starts active.
            toggle.OnImage.gameObject.SetActive(false);

            // Decor
            LowPolyRocks_SunControl sun = Obj<LowPolyRocks_SunControl>("Sun", null);
            sun.sunRotationSpeed_x = 2;
            sun.sunRotationSpeed_y = 1;
            LowPolyRocks_CloudsControl clouds = Obj<LowPolyRocks_CloudsControl>("Clouds", null);
            clouds.cloudsMoveSpeed_x = 1;
            GameObject fire = Obj("Fire Light", null);
            fire.AddComponent<Light>();
            fire.AddComponent<LowPolyRocks_FireLightControl>();
            LowPolyRocks_CameraControl decorCamera = Obj<LowPolyRocks_CameraControl>("Decor Camera", null);
            decorCamera.cameraMoveSpeed_z = 1;
        }

        static CarBehaviour BuildCar()
        {
            // The root is untagged and on the car layer; it carries the Rigidbody and behaviours,
            // while the colliders sit on children.
            GameObject go = Tagged(Obj("Car", null), "Untagged", k_CarLayer);
            Rigidbody rigidbody = go.AddComponent<Rigidbody>();
            // The car's resistance: once nitro ends, it slows back to the level's top speed.
            rigidbody.drag = 0.2f;
            PowerUp_Nitro nitro = go.AddComponent<PowerUp_Nitro>();
            nitro.NitroParticles = Obj<ParticleSystem>("Nitro Particles", go.transform);

            // Only the body is tagged Car, so each trigger sees the car once. It is centred on the car's pivot,
            // so the car keeps its place when it turns over.
            GameObject body = Tagged(Obj("Car Body Collider", go.transform), Tags.Car.ToString(), k_CarLayer);
            // The body is 1.8 wide, 1 high and 4 long.
            Box(body, Vector3.zero, new Vector3(1.8f, 1, 4), false);
            // This material object is later handed to CarBehaviour as CarPhysicsMaterial, beside
            // the Ice material.
            body.GetComponent<BoxCollider>().sharedMaterial = new PhysicMaterial { name = "Car" };
            // The ground check hangs 0.5 below the pivot and the overturned check 0.6 above it.
            // Both look for Ground-tagged colliders such as the road, so the upper one reaches the
            // road when the car lies on its roof.
            TriggerCheck groundCheck = Tagged(Obj("Ground Check", go.transform, 0, -0.5f, 0), "Untagged", k_CarLayer).AddComponent<TriggerCheck>();
            groundCheck.TagToCheck = Tags.Ground;
            Box(groundCheck.gameObject, Vector3.zero, new Vector3(1.6f, 0.3f, 3), true);
            TriggerCheck overturnedCheck = Tagged(Obj("Overturned Check", go.transform, 0, 0.6f, 0), "Untagged", k_CarLayer).AddComponent<TriggerCheck>();
            overturnedCheck.TagToCheck = Tags.Ground;
            Box(overturnedCheck.gameObject, Vector3.zero, new Vector3(1.6f, 0.3f, 3), true);
            // Smoke emitters sit at the rear corners, at x ±0.8 and z -2, the back face of the
            // 4-long body.
            Obj<ParticleSystem>("Smoke Left", go.transform).transform.localPosition = new Vector3(-0.8f, 0, -2);
            Obj<ParticleSystem>("Smoke Right", go.transform).transform.localPosition = new Vector3(0.8f, 0, -2);

            // The bubble is on the Default layer, so it still meets obstacles while the car ignores them.
            GameObject shield = Obj("Shield", go.transform);
            MeshRenderer shieldRenderer = shield.AddComponent<MeshRenderer>();
            shieldRenderer.material = Mat("Shield");
            shieldRenderer.material.SetFloat("_VisibilityAmount", 1);
            // The shield trigger, 3 × 2.5 × 6 and shifted 0.5 forward, reaches past the 1.8 × 1 ×
            // 4 body on every side: z runs from -2.5 to 3.5 against -2 to 2.
            Box(shield, new Vector3(0, 0, 0.5f), new Vector3(3, 2.5f, 6), true);
            shield.AddComponent<PowerUp_Shield>().SetRefs();

            Transform models = Obj("Models", go.transform).transform;
            // One model per car in m_Cars, named after its CarData.
            foreach (CarData data in m_Cars)
            {
                GameObject model = Exploding(Obj(data.name, models), 4);
                CarModel carModel = model.AddComponent<CarModel>();
                carModel.CarData = data;
                carModel.Wheels = new Transform[4];
                for (int i = 0; i < 4; i++)
                {
                    // Wheels go under "Model" at y 0.3: odd i at x 0.5 and even i at x -0.5, with
                    // i 0 and 1 at z -1.3 and i 2 and 3 at z 1.3.
                    carModel.Wheels[i] = Obj("Wheel " + i, model.transform.GetChild(0), (i % 2) - 0.5f, 0.3f, (i / 2) * 2.6f - 1.3f).transform;
                }
                // ExplodingObject is added once both the intact and exploded halves exist, and
                // CarModel's SetRef follows it.
                model.AddComponent<ExplodingObject>().SetRefs();
                carModel.SetRef();
            }

            // CarBehaviour is added last, after nitro, shield and models, then given its curves
            // and materials before SetRefs.
            CarBehaviour car = go.AddComponent<CarBehaviour>();
            car.TranslationAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // A bump: the car turns towards the new lane and back straight.
            car.RotationAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 0.15f), new Keyframe(1, 0));
            car.IcePhysicsMaterial = new PhysicMaterial { name = "Ice" };
            car.CarPhysicsMaterial = body.GetComponent<BoxCollider>().sharedMaterial;
            car.SetRefs();
            return car;
        }

        static void BuildHUD()
        {
            HUDRefs hud = Obj<HUDRefs>("HUD", null);
            // The HUD object is its own HUDParent.
            hud.HUDParent = hud.transform;
            Btn<ExtendedButton>("Input Button", hud.transform);
            // Shown when the round starts.
            Btn<ExtendedButton>("Pause Button", hud.transform).gameObject.SetActive(false);
            Btn<ExtendedButton>("CarSelection Button", hud.transform);
            GameObject diamondParent = Obj("Diamond Parent", hud.transform);
            diamondParent.AddComponent<Scaler>();
            Label("Diamonds Text", diamondParent.transform);
            Label("Distance Text", hud.transform);
            Label("Start Level Text", hud.transform);
            Label("Level Text", hud.transform);
            Img("Progress Filled", hud.transform);
            Img("High Score Flag", hud.transform);
            // SetRefs runs after all HUD children exist; the Gift is built after it.
            hud.SetRefs();

            Gift gift = Obj<Gift>("Gift", hud.transform);
            gift.Text = Label("Gift Text", gift.transform);
            gift.Progress = Img("Gift Progress", gift.transform);
            gift.Glow = Img("Gift Glow", gift.transform);
            // The gift's button calls ClaimGift on the Gift component directly.
            Btn("Gift Button", gift.transform, gift.ClaimGift);
        }

        static void BuildScreens(GlobalManagers i_Global)
        {
            Transform screens = Obj("Screens", null).transform;

            Screen<Screen_Pause>("Screen_Pause", screens, true);

            // The Screen_Continue1 component sits on an object named "Screen_Continue2", and Find
            // and the screen printouts go by that object name.
            Screen_Continue1 continueScreen = Screen<Screen_Continue1>("Screen_Continue2", screens, false);
            Transform content = Content(continueScreen);
            Label("Score Text", content);
            Label("HighScore Text", content);
            // Continuing by video or by diamonds goes to the screen's own methods; No Thanks goes
            // straight to GameManager's game-over handler.
            Btn("Continue Video Button", content, continueScreen.ContinueWithVideo);
            Btn("Continue Diamonds Button", content, continueScreen.ContinueWithDiamonds);
            Btn("No Thanks Button", content, i_Global.Game.OnGame_OnGameOver);

            content = Content(Screen<MenuScreenBase>("Screen_LevelComplete", screens, false));
            // Next restarts the game through GameManager.
            Btn("Next Button", content, i_Global.Game.RestartGame);

            Screen<MenuScreenBase>("Screen_PurchaseOffer", screens, true);

            content = Content(Screen<Screen_About>("Screen_About", screens, true));
            foreach (string name in new[] { "Website", "Store", "Store 2", "Store 3" })
            {
                // Button components are added to image objects with no listener, so Show prints
                // each as both an image and a button.
                Img(name, content).gameObject.AddComponent<Button>();
            }

            BuildCarSelection(Screen<Screen_CarSelection>("Screen_CarSelection", screens, true), i_Global);

            // The message box's canvas group sits on its own root, with the modal background image.
            GameObject messageBox = Obj("MessageBox", screens);
            messageBox.AddComponent<CanvasGroup>();
            messageBox.AddComponent<Image>();
            // This follows Screen<T>'s layout: "Screen" is the first child and holds the text and
            // four buttons, with MessageBox added last.
            content = Obj("Screen", messageBox.transform).transform;
            Label("Message Text", content);
            foreach (string name in new[] { "Ok Button", "Yes Button", "No Button", "Next Button" })
            {
                Btn(name, content);
            }
            messageBox.AddComponent<MessageBox>();
        }

        static void BuildCarSelection(Screen_CarSelection i_Screen, GlobalManagers i_Global)
        {
            Transform content = Content(i_Screen);
            Label("Video Diamonds Reward Text", Btn("Video Diamonds Reward", content).transform);
            // Each purchase button calls BuyProductID with a fixed product id and carries an
            // iAPHelper.
            Button buyAll = Btn("Buy All Cars", content, () => i_Global.IAP.BuyProductID("unlock_all_cars"));
            buyAll.gameObject.AddComponent<iAPHelper>();
            Label("Buy All Text", buyAll.transform);
            Button buyDiamonds = Btn("Buy Diamonds", content, () => i_Global.IAP.BuyProductID("300_diamonds"));
            buyDiamonds.gameObject.AddComponent<iAPHelper>();
            Label("Buy Diamonds Text", buyDiamonds.transform);
            Label("Buy Diamonds Cost Text", buyDiamonds.transform);
            Btn("No Ads", content, () => i_Global.IAP.BuyProductID("no_ads_iap")).gameObject.AddComponent<iAPHelper>();
            GameObject bottom = Obj("Container-Bottom", content);
            // Restore calls RestorePurchases, and its iAPHelper is marked IsRestore.
            Btn("Restore Button", bottom.transform, i_Global.IAP.RestorePurchases).gameObject.AddComponent<iAPHelper>().IsRestore = true;

            Transform cars = Obj("Cars Parent", content).transform;
            // One tile per car in m_Cars, in list order.
            foreach (CarData data in m_Cars)
            {
                GameObject tile = Obj(data.name, cars);
                Transform toBuy = Obj("To Buy", tile.transform).transform;
                Btn("To Buy Button", toBuy);
                Img("To Buy Car", toBuy);
                Label("Diamonds Unlock Text", Obj("Diamonds Parent", toBuy).transform);
                Label("Time Unlock Text", Obj("Time Parent", toBuy).transform);
                Label("Ads Unlock Text", Obj("Ads Parent", toBuy).transform);
                Transform bought = Obj("Bought", tile.transform).transform;
                Btn("Bought Button", bought);
                Img("Bought Car", bought);
                // Only "To Buy" starts active; "Bought" and "Selected" are built inactive.
                bought.gameObject.SetActive(false);
                Transform selected = Obj("Selected", tile.transform).transform;
                Img("Selected Car", selected);
                selected.gameObject.SetActive(false);
                // CarButton gets its CarData before SetRefs, once the tile's children exist.
                CarButton button = tile.AddComponent<CarButton>();
                button.CarData = data;
                button.SetRefs();
            }
        }

        #endregion
    }
}
