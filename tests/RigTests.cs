/*
 * Covers the update check and the VR rig. UpdateCheckTests restarts the menu with
 * Scenes.UpdatePath aimed at a local HTTP listener and checks how each reply leads to opening a
 * URL, quitting, both or neither, and that failures are only logged. RigTests starts every test in
 * the yard and drives input components through Receive. Its tests cover the menu and pointer
 * toggle, snap turning, waist height, pointer touches, out-of-bounds resets, frisbee flight,
 * camera switching, skybox rotation, spatializer settings and action logging. Timed assertions
 * advance simulated time through Engine.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ElmeLor.Doggone;
using UnityEngine;
using Xunit;
using Zinnia.Action;
using Zinnia.Pointer;
using VRTK.Prefabs.Interactions.Interactables;
using VRTK.Prefabs.Interactions.Interactors;

public class UpdateCheckTests : GameTest
{
    /// <summary>Restarts the menu with its update check pointed at a local listener that gives one answer.</summary>
    private string Check(HttpStatusCode status, string answer, bool serve = true)
    {
        // Binding a throwaway TcpListener to port 0 makes the OS choose a free port. The port is
        // then released and reused for the HttpListener prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Holds the request path the game asked for. It stays null when nothing is served or no
        // request arrives.
        string asked = null;
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        // With serve false the listener is never started, so the game's request finds nothing on
        // that port.
        if (serve)
        {
            listener.Start();
            // A background task answers exactly one request with the given status code and UTF-8
            // body, then closes the response.
            Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                asked = context.Request.Url.AbsolutePath;
                context.Response.StatusCode = (int)status;
                var body = System.Text.Encoding.UTF8.GetBytes(answer);
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            });
        }
        // The game appends its version to this prefix, which the theory below expects to come out
        // as "action-1-32".
        Scenes.UpdatePath = $"http://127.0.0.1:{port}/Updates/action-";
        Engine.Start(0);
        // Pumps frames for at most 5000 iterations, sleeping 1 ms each, until a log contains
        // "esponse". The partial word matches both "Update response recieved." and lines starting
        // "Response error".
        for (int i = 0; i < 5000 && !Logs.Any(l => l.Contains("esponse")); i++)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }
        return asked;
    }

    /// <summary>
    /// The host and path in the reply become the URL that is opened, and the last word picks the
    /// action: open only opens, warn opens and quits, close only quits. The third case shows an
    /// upper-case prefix and spaces around the keyword still work. The last case shows a reply
    /// without that shape does nothing.
    /// </summary>
    [Theory]
    [InlineData("action:127.0.0.1/update:open", true, false)]
    [InlineData("action:127.0.0.1/update:warn", true, true)]
    [InlineData("ACTION:127.0.0.1/update: close ", false, true)]
    [InlineData("nothing to do", false, false)]
    public void AnswersOpenWarnOrClose(string answer, bool opens, bool quits)
    {
        Assert.Equal("/Updates/action-1-32", Check(HttpStatusCode.OK, answer));
        Assert.Contains("Update response recieved.", Logs);
        Assert.Equal(opens, Logs.Contains("Application.OpenURL: http://127.0.0.1/update"));
        Assert.Equal(quits, Engine.QuitRequested);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnHttpErrorOrNoServerIsOnlyLogged(bool serve)
    {
        // A 404 carrying an otherwise valid close reply, or no server at all, must produce a
        // "Response error" log and must neither quit nor open a URL.
        Check(HttpStatusCode.NotFound, "action:127.0.0.1/update:close", serve);
        Assert.Contains(Logs, l => l.StartsWith("Response error"));
        Assert.False(Engine.QuitRequested);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Application.OpenURL"));
    }
}

public class RigTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test begins in a freshly loaded yard.
    /// </summary>
    public RigTests() => ToYard();

    private static PointerToggle Tools => One<PointerToggle>();
    private static Transform Rig => Find("CameraRig").transform;

    [Fact]
    public void MenuButtonTogglesTheMenuAndPointerAgainstTheTeleporter()
    {
        // The first left menu press opens the menu, shows the UI pointer and hides the teleporter.
        // A second left press leaves the menu open, so it does not act as a close.
        Tools.LeftMenu.Receive(true);
        Assert.True(Tools.MenuUI.activeSelf);
        Assert.True(Tools.UISelect.activeSelf);
        Assert.False(Tools.Teleport.activeSelf);
        Tools.LeftMenu.Receive(true);
        Assert.True(Tools.MenuUI.activeSelf);

        // The right menu button closes the menu and hides the UI pointer again, bringing back the
        // teleporter.
        Tools.RightMenu.Receive(true);
        Assert.False(Tools.MenuUI.activeSelf);
        Assert.False(Tools.UISelect.activeSelf);
        Assert.True(Tools.Teleport.activeSelf);
    }

    [Fact]
    public void GameMenuFollowsShowsPanelsHidesAndEndsTheGame()
    {
        Tools.LeftMenu.Receive(true);
        var menu = Tools.MenuUI.GetComponent<GameMenuUI>();
        // After the rig moves, one second is enough for the menu to settle exactly on its
        // TargetFollow position.
        Rig.position = new Vector3(2, 0, 0);
        Engine.Run(1f);
        Assert.Equal(menu.TargetFollow.position, menu.transform.position);

        menu.ShowSettings();
        Engine.Run(0.5f);
        Assert.True(menu.PanelSettings.activeSelf);
        Assert.False(menu.PanelMainMenu.activeSelf);
        menu.ShowControls();
        Engine.Run(0.5f);
        Assert.True(menu.PanelControls.activeSelf);

        // HideMenu deactivates the menu's own object, restores the teleporter and plays the close
        // sound.
        menu.HideMenu();
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(Tools.Teleport.activeSelf);
        Assert.True(menu.CloseSFX.isPlaying);

        // EndGame saves settings while returning to scene 0, so a MusicOn value set directly here
        // reaches PlayerPrefs as "False".
        Settings.Instance.MusicOn = false;
        menu.EndGame();
        Engine.Frame();
        Assert.Equal(0, Engine.SceneIndex);
        Assert.Equal("False", PlayerPrefs.GetString("MusicOn"));
    }

    [Fact]
    public void SnapTurnTurnsOncePerPushLockedForDelayAndOnlyWithTheSetting()
    {
        var snap = One<SnapTurn>();
        var teleporter = One<SnapTurnEnabler>().RightTeleporterToDisable;
        // With snap turn off, a left push leaves the rig unturned and the right teleporter active.
        snap.ControlLeft.Receive(true);
        Assert.Equal(0f, Rig.eulerAngles.y);
        Assert.True(teleporter.activeSelf);
        snap.ControlLeft.Receive(false);

        Tools.LeftMenu.Receive(true);
        Tools.MenuUI.GetComponent<GameMenuUI>().ShowSettings();
        // Turning snap on disables the right teleporter. A left push then turns the rig by -15
        // degrees, which reads back as 345.
        Button(Tools.MenuUI, Enums.DataTypes.SnapOn).ToggleSetting();
        Assert.False(teleporter.activeSelf);
        snap.ControlLeft.Receive(true);
        Assert.Equal(345f, Rig.eulerAngles.y, 2);
        snap.ControlLeft.Receive(false);
        // A right push right after the left turn is ignored because turning is locked for
        // snap.Delay. After that delay a right push turns +15, back to 0.
        snap.ControlRight.Receive(true);
        Assert.Equal(345f, Rig.eulerAngles.y, 2);
        snap.ControlRight.Receive(false);
        snap.ControlPressed.Receive(true);
        Engine.Run(snap.Delay);
        snap.ControlRight.Receive(true);
        Assert.Equal(0f, Rig.eulerAngles.y, 2);
        snap.ControlRight.Receive(false);

        // Turning snap off re-enables the teleporter, and pushes after the delay no longer turn
        // the rig.
        Button(Tools.MenuUI, Enums.DataTypes.SnapOff).ToggleSetting();
        Assert.True(teleporter.activeSelf);
        Engine.Run(snap.Delay);
        snap.ControlRight.Receive(true);
        Assert.Equal(0f, Rig.eulerAngles.y, 2);
    }

    [Fact]
    public void WaistStaysUntilBothTriggersThenScalesWithTheHead()
    {
        var waist = One<DynamicWaistCalc>();
        var head = waist.headAlias;
        // Until both triggers have been received, the waist height stays at 1.
        Engine.Frame();
        Assert.Equal(1f, DynamicWaistCalc.GetWaistHeight());
        waist.leftTrigger.Receive(true);
        Engine.Frame();
        Assert.Equal(1f, DynamicWaistCalc.GetWaistHeight());

        waist.rightTrigger.Receive(true);
        Engine.Frame();
        // Both expectations fit 0.545 times the head height: a head at 1.6 gives 0.6 + 0.272 =
        // 0.872, and moving it to 0.8 halves that to 0.436.
        Assert.Equal(0.6f + 1.6f * 0.17f, DynamicWaistCalc.GetWaistHeight(), 4);
        head.localPosition = new Vector3(0, 0.8f, 0);
        Engine.Frame();
        Assert.Equal(0.3f + 0.8f * 0.17f, DynamicWaistCalc.GetWaistHeight(), 4);
    }

    [Fact]
    public void PointerIsTurnedOnAndAValidHitRaisesTouchedWithTheHand()
    {
        var pointer = One<ObjectPointer>();
        Assert.True(pointer.IsActivated);
        var frisbee = One<InteractableFacade>();
        InteractorFacade touchedBy = null;
        int touches = 0;
        frisbee.Touched.AddListener(i => { touchedBy = i; touches++; });
        var touch = pointer.GetComponent<PointerTouch>();

        // Null data, a valid result without a hit transform, and a frisbee hit that is not valid
        // are all ignored. Only the valid frisbee hit raises Touched, once, passing the pointer's
        // own Interactor.
        touch.Grab(null);
        touch.Grab(new ObjectPointer.EventData { IsValid = true });
        touch.Grab(new ObjectPointer.EventData { CollisionData = new RaycastHit { transform = frisbee.transform } });
        Assert.Equal(0, touches);
        touch.Grab(new ObjectPointer.EventData { CollisionData = new RaycastHit { transform = frisbee.transform }, IsValid = true });
        Assert.Equal(1, touches);
        Assert.Same(touch.Interactor, touchedBy);
    }

    [Fact]
    public void AnObjectOutOfBoundsIsResetOnceAtATime()
    {
        var frisbee = One<ActiveObject>();
        var body = frisbee.GetComponent<Rigidbody>();
        var target = One<InnerBounds>().Target;
        // Offsetting a reset child checks that a reset also zeroes the local positions of
        // ResetChildren.
        frisbee.ResetChildren[0].localPosition = new Vector3(1, 1, 1);
        // At x = 20 and moving, the frisbee is out of bounds. One frame moves it to the
        // InnerBounds target, stops it and makes it kinematic.
        frisbee.transform.position = new Vector3(20, 1, 0);
        body.velocity = new Vector3(1, 0, 0);
        Engine.Frame();
        Assert.Equal(target.position, frisbee.transform.position);
        Assert.Equal(Vector3.zero, frisbee.ResetChildren[0].localPosition);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.True(body.isKinematic);

        // After 0.1 s it is dropped below the floor. By 0.14 s later it is no longer kinematic and
        // has been moved back to the target.
        Engine.Run(0.1f);
        frisbee.transform.position = new Vector3(0, -6, 0);
        Engine.Run(0.14f);
        Assert.False(body.isKinematic);
        Assert.Equal(target.position, frisbee.transform.position);
    }

    [Fact]
    public void FrisbeeFliesLevelAndCappedWhileTheMenuAnchorFollowsAndLevels()
    {
        var frisbee = One<FlyStraight>();
        var body = frisbee.GetComponent<Rigidbody>();
        frisbee.transform.rotation = Quaternion.Euler(40, 0, 0);
        body.velocity = new Vector3(0, 0, 2);
        // AddForce turns the velocity (0,0,2) into (0,0,6).
        frisbee.AddForce();
        Assert.Equal(new Vector3(0, 0, 6), body.velocity);
        // Within 0.2 s the 40-degree pitch is levelled to within one degree of identity.
        Engine.Run(0.2f);
        Assert.InRange(Quaternion.Angle(frisbee.transform.rotation, Quaternion.identity), 0f, 1f);
        // An oversized speed is clamped to VelocityLimitor.MaxMagnitude after one frame.
        body.velocity = new Vector3(0, 0, 100);
        Engine.Frame();
        Assert.Equal(One<VelocityLimitor>().MaxMagnitude, body.velocity.magnitude, 3);

        var anchor = One<FollowTarget>();
        Assert.Same(Rig, anchor.transform.parent);
        var head = anchor.followTarget;
        // The anchor ends up at the head's position with pitch and roll cleared. Its yaw stays
        // near the starting 50 degrees rather than turning to the head's 90.
        head.localPosition = new Vector3(1, 1.5f, 1);
        head.localRotation = Quaternion.Euler(0, 90, 0);
        anchor.transform.rotation = Quaternion.Euler(30, 50, 20);
        Engine.Run(6f);
        Assert.Equal(head.position, anchor.transform.position);
        Assert.Equal(0f, anchor.transform.eulerAngles.x, 1);
        Assert.Equal(0f, anchor.transform.eulerAngles.z, 1);
        Assert.InRange(anchor.transform.eulerAngles.y, 40f, 60f);
    }

    [Fact]
    public void OnlyTheCameraClosestToThePlayerIsActive()
    {
        var cameras = One<CameraManager>();
        Assert.True(cameras.Cameras[0].gameObject.activeSelf);
        Assert.False(cameras.Cameras[1].gameObject.activeSelf);
        // Moving the rig to z = 11 makes the second camera the closer one, but the switch only
        // happens between 2.9 and 3.1 seconds later.
        Rig.position = new Vector3(0, 0, 11);
        Engine.Run(2.9f);
        Assert.True(cameras.Cameras[0].gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(cameras.Cameras[0].gameObject.activeSelf);
        Assert.True(cameras.Cameras[1].gameObject.activeSelf);
    }

    [Fact]
    public void SkyboxCopyTurnsAndWrapsAt360()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Engine.Frame();
        var shared = RenderSettings.skybox;
        // With a 10-second step, one frame swaps in a copy of the skybox material and rotates it
        // by 4, which is 0.4 per second. The shared material stays at 0.
        Engine.Step = 10f;
        Engine.Frame();
        Assert.NotSame(shared, RenderSettings.skybox);
        Assert.Equal(4f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        Assert.Equal(0f, shared.GetFloat("_Rotation"));
        // With the dog disabled, 900 seconds add 360 degrees, so the rotation wraps back to 4.
        Dog.enabled = false;
        Engine.Run(900f);
        Assert.Equal(4f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
    }

    [Fact]
    public void SpatializerSettingsDefaultAndQualityReachTheSpatializer()
    {
        // The default settings give 64 voices, and Instance returns the same object on repeated
        // reads.
        Assert.Equal(64, ONSPSettings.Instance.voiceLimit);
        Assert.Same(ONSPSettings.Instance, ONSPSettings.Instance);
        // A propagation quality of 50 reaches the spatializer interface as 0.5 after one frame.
        One<ONSPPropagationSettings>().quality = 50;
        Engine.Frame();
        Assert.Equal(0.5f, ONSPPropagation.Interface.Quality);
    }

    [Fact]
    public void ActionDebugLogsTheValuesItIsSent()
    {
        // A right trigger press is logged as "Bool action: True", and a float sent to FloatDebug
        // is logged as "Float action: 0.5".
        One<DynamicWaistCalc>().rightTrigger.Receive(true);
        One<BoolActionDebug>().FloatDebug(0.5f);
        Assert.Contains("Bool action: True", Logs);
        Assert.Contains("Float action: 0.5", Logs);
    }
}
