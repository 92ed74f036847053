using System;
using System.Collections.Generic;
using System.Reflection;
using ElmeLor.Doggone;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using VRTK.Prefabs.CameraRig.TrackedAlias;
using VRTK.Prefabs.Interactions.Interactables;
using VRTK.Prefabs.Interactions.Interactors;
using Zinnia.Action;
using Zinnia.Pointer;

/// <summary>
/// The two scenes that the code loads, 0 the menu and 1 the yard, built from the project's components
/// and wired as the scene files would be: every field is set here, before Awake.
/// </summary>
public static class Scenes
{
    /// <summary>The update check asks this machine, never the address written in the code.</summary>
    public static string UpdatePath = "http://127.0.0.1:8089/Beta/DogGone/Updates/action-";

    public static void Register()
    {
        Engine.AddScene(0, Menu);
        Engine.AddScene(1, Yard);
    }

    private static void Menu()
    {
        // Created on the first load only and kept across scene loads.
        if (Settings.Instance == null)
        {
            var settings = Add<Settings>(Make("Settings"));
            settings.Mixer = new AudioMixer { name = "Mixer" };
            settings.Normal = Profile("Normal");
            settings.Dueteranopia = Profile("Deuteranopia");
            settings.Protanopia = Profile("Protanopia");
            settings.Tritanopia = Profile("Tritanopia");
            UnityEngine.Object.DontDestroyOnLoad(settings);
        }
        Add<PostProcessVolume>(Make("Main Camera", null, 0, 1.6f, 0));
        Add<NetworkManager>(Make("NetworkManager")).Path = UpdatePath;

        var sign = Add<SignPivot>(Make("CreditsSign", null, 0, 1, 3));
        sign.Pivot1 = Make("Pivot1", sign.transform);
        sign.Pivot2 = Make("Pivot2", sign.transform);
        sign.Pivot3 = Make("Pivot3", sign.transform);

        var canvas = Make("Canvas");
        var ui = Add<StartUI>(canvas);
        ui.SelectSFX = Add<AudioSource>(Make("SelectSFX", canvas.transform));
        ui.CloseSFX = Add<AudioSource>(Make("CloseSFX", canvas.transform));
        ui.PanelMainMenu = Make("PanelMainMenu", canvas.transform);
        ui.PanelSettings = Make("PanelSettings", canvas.transform, active: false);
        ui.PanelCredits = Make("PanelCredits", canvas.transform, active: false);
        ui.PanelControls = Make("PanelControls", canvas.transform, active: false);
        Add<CreditsOnEnable>(ui.PanelCredits).Pivot = sign;
        ui.SandboxStrikeOut = Make("SandboxStrikeOut", ui.PanelMainMenu.transform);
        ui.SandboxNormal = Make("SandboxNormal", ui.PanelMainMenu.transform, active: false);
        ui.SandboxObj = Make("SandboxButton", ui.PanelMainMenu.transform, active: false);
        var version = Make("Version", ui.PanelMainMenu.transform);
        Add<Text>(version);
        Add<ReadSettingToText>(version);
        SettingButtons(ui.PanelSettings.transform, b => b.BaseUI = ui);
    }

    private static void Yard()
    {
        RenderSettings.skybox = new Material(Shader.Find("Skybox/Panoramic"));
        Add<SkyboxRotate>(Make("Sky"));
        Add<ONSPPropagationSettings>(Make("Spatializer"));
        Add<PostProcessVolume>(Make("PostProcess"));
        Add<BoxCollider>(Make("Ground", null, 0, -0.5f, 0)).size = new Vector3(40, 1, 40);

        // The player's rig
        var rig = Make("CameraRig");
        var head = Make("HeadAlias", rig.transform, 0, 1.6f, 0);
        var body = Make("PlayerBody", rig.transform, 0, 0.5f, 0);
        body.tag = "Player";
        Add<SphereCollider>(body).radius = 0.4f;
        Add<Rigidbody>(body).isKinematic = true;
        var leftHand = Make("LeftHandAlias", rig.transform, -0.3f, 1, 0.2f);
        var hand = Make("RightHandAlias", rig.transform, 0.3f, 1, 0.2f);
        Add<Rigidbody>(hand).isKinematic = true;
        Add<SphereCollider>(hand).radius = 0.08f;
        var interactor = Add<InteractorFacade>(hand);

        var controls = Make("Controls", rig.transform);
        BooleanAction leftMenu = Add<BooleanAction>(controls), rightMenu = Add<BooleanAction>(controls);
        BooleanAction leftTrigger = Add<BooleanAction>(controls), rightTrigger = Add<BooleanAction>(controls);
        rightTrigger.Activated.AddListener(Add<BoolActionDebug>(controls).BoolDebug);

        Add<TrackedAliasFacade>(rig);
        var waist = Add<DynamicWaistCalc>(rig);
        waist.waistTransform = Make("Waist", rig.transform, 0, 1, 0).transform;
        waist.headAlias = head.transform;
        waist.leftHandAlias = leftHand.transform;
        waist.rightHandAlias = hand.transform;
        waist.leftTrigger = leftTrigger;
        waist.rightTrigger = rightTrigger;

        var snap = Add<SnapTurn>(rig);
        snap.TurnTarget = rig.transform;
        snap.ControlPressed = Add<BooleanAction>(controls);
        snap.ControlLeft = Add<BooleanAction>(controls);
        snap.ControlRight = Add<BooleanAction>(controls);
        snap.ControlNone = Add<BooleanAction>(controls);
        Add<SnapTurnEnabler>(rig).RightTeleporterToDisable = Make("RightTeleporter", rig.transform);

        var tools = Add<PointerToggle>(Make("Tools", rig.transform));
        tools.Teleport = Make("Teleporter", rig.transform);
        tools.UISelect = Make("UIPointer", rig.transform, active: false);
        tools.LeftMenu = leftMenu;
        tools.RightMenu = rightMenu;
        var anchor = Make("MenuAnchor", head.transform, 0, 0, 0.6f);
        Add<FollowTarget>(anchor);
        Add<GradualRotationReset>(anchor);
        var menu = Add<GameMenuUI>(Make("GameMenu", null, 0, 1.6f, 0.6f));
        tools.MenuUI = menu.gameObject;
        menu.TargetFollow = anchor.transform;
        menu.PointerToggleSystem = tools;
        menu.SelectSFX = Add<AudioSource>(Make("SelectSFX", menu.transform));
        menu.CloseSFX = Add<AudioSource>(Make("CloseSFX", menu.transform));
        menu.PanelMainMenu = Make("PanelMainMenu", menu.transform);
        menu.PanelSettings = Make("PanelSettings", menu.transform, active: false);
        menu.PanelControls = Make("PanelControls", menu.transform, active: false);
        SettingButtons(menu.PanelSettings.transform, b => b.GameUI = menu);

        var pointerHolder = Make("Pointer", hand.transform, active: false);
        Add<ObjectPointer>(pointerHolder);
        Add<PointerTouch>(pointerHolder).Interactor = interactor;
        Add<PointerFacadeAutoActivation>(Make("PointerActivator", hand.transform)).ObjHolder = pointerHolder;

        var cameras = Add<CameraManager>(Make("Cameras"));
        cameras.Player = head.transform;
        cameras.Cameras = new List<Transform> { Make("CameraPorch", null, 0, 2, -2, false).transform, Make("CameraGarden", null, 0, 2, 12, false).transform };

        // Fence and bounds
        var fence = Make("YardFence", null, 0, 0.5f, 8);
        Add<BoxCollider>(fence).size = new Vector3(20, 1, 0.2f);
        var brokenFence = Make("BrokenYardFence", null, 0, 0.5f, 8, false);
        var bounds = Make("Bounds");
        var inner = Add<InnerBounds>(Make("InnerBounds", bounds.transform, 0, 2, 0));
        inner.Target = Make("ResetPoint", null, 0, 1, 1).transform;
        Trigger(Add<BoxCollider>(inner.gameObject)).size = new Vector3(16, 6, 16);
        var outer = Add<OuterBounds>(Make("OuterBounds", bounds.transform, 0, -6, 0));
        outer.InnerBoundsReference = inner;
        Trigger(Add<BoxCollider>(outer.gameObject)).size = new Vector3(100, 4, 100);
        var catcher = Add<ToyCatcher>(Make("ToyCatcher", null, 7.5f, 0.5f, 0));
        Trigger(Add<BoxCollider>(catcher.gameObject)).size = new Vector3(1, 3, 16);

        // Toys
        var bone = Make("Bone", null, 1, 0.05f, 1);
        bone.tag = "Toy";
        Add<Rigidbody>(bone);
        Add<SphereCollider>(bone).radius = 0.1f;
        var sounds = Add<ObjectSounds>(bone);
        sounds.audioSource = Add<AudioSource>(bone);
        sounds.grassImpact = Clips("Grass", 2);
        sounds.woodImpact = Clips("Wood", 2);
        var frisbee = Make("Frisbee", null, -1, 1, 1);
        var frisbeeBody = Add<Rigidbody>(frisbee);
        Add<SphereCollider>(frisbee).radius = 0.15f;
        Add<ActiveObject>(frisbee).ResetChildren.Add(Make("FrisbeeModel", frisbee.transform).transform);
        Add<FlyStraight>(frisbee);
        var limitor = Add<VelocityLimitor>(frisbee);
        limitor.ReferenceRigidBody = frisbeeBody;
        limitor.MaxMagnitude = 20;
        Add<InteractableFacade>(frisbee);

        // The dog
        var dog = Make("Dog", null, 0, 0, 3);
        dog.transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<Rigidbody>(dog);
        var mainCollider = Add<SphereCollider>(dog);
        mainCollider.radius = 0.3f;
        mainCollider.center = new Vector3(0, 0.3f, 0);
        var animator = Add<Animator>(dog);
        animator.AddState("BeagleIdleToConsume", Clip("BeagleIdleToConsume", ("OnEndIdleToConsume", 0.5f, 0), ("OnEndConsumeToIdle", 1f, 0)));
        animator.AddState("Ending", Clip("Ending", ("SetEndingTarget", 6f, 1), ("SetEndingTarget", 9f, 2)));
        animator.AddState("Idle", null, ScriptableObject.CreateInstance<IdleAnimatorScript>());
        animator.AddTransition(DogCycle.Params.idle, "Idle");
        var dogSounds = Add<DogSounds>(dog);
        dogSounds.audioSource = Add<AudioSource>(dog);
        dogSounds.barks = Clips("Bark", 3);
        dogSounds.growls = Clips("Growl", 2);
        dogSounds.pants = Clips("Pant", 2);
        dogSounds.breakFence = Clips("BreakFence", 1)[0];
        dogSounds.barkingRun = Clips("BarkingRun", 1)[0];
        var pickup = Trigger(Add<SphereCollider>(Make("PickupTrigger", dog.transform, 0, 0.2f, 0.45f)));
        pickup.radius = 0.2f;
        var ret = Trigger(Add<SphereCollider>(Make("ReturnTrigger", dog.transform, 0, 0.3f, 0.5f)));
        ret.radius = 0.3f;
        var attach = Make("ToyAttachPoint", dog.transform, 0, 0.3f, 0.4f);
        var attachBody = Add<Rigidbody>(attach);
        attachBody.isKinematic = true;
        var headTrigger = Make("DogHead", dog.transform, 0, 0.5f, 0.35f);
        Trigger(Add<SphereCollider>(headTrigger)).radius = 0.15f;

        var cycle = Add<DogCycle>(dog);
        Add<JointAttachPoint>(attach).dog = cycle;
        Add<CaptureInteractorTouch>(headTrigger).dog = cycle;
        Set(catcher, "teleportPos", Make("ToyCatcherTeleport", null, 5, 0.05f, 0).transform);
        Set(catcher, "dog", cycle);
        cycle.triggers = new DogCycle.TriggerContainer { pickupTrigger = pickup, returnTrigger = ret };
        Set(cycle, "dogAnimator", animator);
        Set(cycle, "ToyAttachPoint", attachBody);
        Set(cycle, "mainColliders", new Collider[] { mainCollider });
        Set(cycle, "playerHeadAlias", head.transform);
        cycle.yardFence = fence;
        cycle.brokenYardFence = brokenFence;
        cycle.bounds = bounds;
        cycle.endingTargets = new[] { Make("EndTarget1", null, 0, 0, 11).transform, Make("EndTarget2", null, 0, 0, 13).transform, Make("EndTarget3", null, 0, 0, 15).transform };
    }

    private static readonly Enums.DataTypes[] SettingTypes =
    {
        Enums.DataTypes.MusicOn, Enums.DataTypes.MusicOff, Enums.DataTypes.SoundOn, Enums.DataTypes.SoundOff,
        Enums.DataTypes.SnapOn, Enums.DataTypes.SnapOff, Enums.DataTypes.Display1, Enums.DataTypes.Display2,
        Enums.DataTypes.Display3, Enums.DataTypes.Display4
    };

    private static void SettingButtons(Transform panel, Action<ButtonSetting> owner)
    {
        foreach (var type in SettingTypes)
        {
            var button = Add<ButtonSetting>(Make(type.ToString(), panel));
            button.DataType = type;
            button.ToggleOn = Make("On", button.transform);
            button.ToggleOff = Make("Off", button.transform);
            owner(button);
        }
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    private static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    private static T Trigger<T>(T collider) where T : Collider
    {
        collider.isTrigger = true;
        return collider;
    }

    private static PostProcessProfile Profile(string name)
    {
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.name = name;
        return profile;
    }

    private static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + i };
        return clips;
    }

    private static AnimationClip Clip(string name, params (string function, float time, int value)[] events)
    {
        var clip = new AnimationClip { name = name, events = new AnimationEvent[events.Length] };
        for (int i = 0; i < events.Length; i++)
            clip.events[i] = new AnimationEvent { functionName = events[i].function, time = events[i].time, intParameter = events[i].value };
        return clip;
    }

    /// <summary>A private serialized field, as the scene file sets it.</summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
