/*
 * Runs the dog in the yard and checks how it reacts to thrown toys, the player's hand and the
 * clock. Tests throw or fetch a toy through shared helpers, then advance simulated time until an
 * animator condition holds, with a time limit so a stalled behaviour fails rather than hangs. The
 * dog's state is read from animator parameters such as Running, Idle, Playing and Petting.
 * Possession of a toy is read from the FixedJoint or SpringJoint on the attach point.
 */
using System.Linq;
using ElmeLor.Doggone;
using UnityEngine;
using Xunit;

public class YardTests : GameTest
{
    public YardTests() => ToYard();

    [Fact]
    public void FetchChasesPicksUpCarriesBackAndLetsGo()
    {
        // A throw sets Running at once. The dog reaches the pickup state within 10 s, starts
        // running back within 2 s more, and holds the bone through a FixedJoint.
        Throw(Bone);
        Assert.True(DogAnimator.GetBool("Running"));
        Assert.True(Engine.RunUntil(() => DogAnimator.state == "BeagleIdleToConsume", 10));
        Assert.True(Engine.RunUntil(() => DogAnimator.GetBool("Running"), 2));
        var joint = AttachPoint.GetComponent<FixedJoint>();
        Assert.Same(Bone.GetComponent<Rigidbody>(), joint.connectedBody);

        // Seeding Random makes the random choices during the return repeatable.
        UnityEngine.Random.InitState(1);
        Assert.True(Returned());
        Assert.True(DogAnimator.GetBool("Idle"));
        // After the return the dog idles within half a metre of z = 1, the bone sits at the attach
        // point, and no joints remain.
        Assert.InRange(Dog.transform.position.z, 0.5f, 1.5f);
        Assert.Equal(AttachPoint.position, Bone.transform.position);
        Assert.Empty(AttachPoint.GetComponents<Joint>());
    }

    [Fact]
    public void OnlyTheChaseTargetStartsThePickupAndOnlyThePlayerEndsTheReturn()
    {
        var frisbee = Find("Frisbee");
        Throw(Bone, 8);
        // A second toy placed in the dog's path while it chases the bone must not start a pickup.
        frisbee.transform.position = new Vector3(0, 0.2f, 4);
        Engine.Run(1.5f);
        Assert.True(DogAnimator.GetBool("Running"));
        Assert.NotEqual("BeagleIdleToConsume", DogAnimator.state);

        Assert.True(Engine.RunUntil(() => DogAnimator.state == "BeagleIdleToConsume", 10));
        Assert.True(Engine.RunUntil(() => DogAnimator.GetBool("Running"), 2));
        // On the way back, a frisbee placed right beside the dog does not end the return. The dog
        // keeps running until it reaches the player.
        frisbee.transform.position = Dog.transform.position + new Vector3(0, 0.3f, -0.5f);
        Engine.Run(0.5f);
        Assert.True(DogAnimator.GetBool("Running"));
        Assert.True(Returned());
    }

    [Fact]
    public void OnlyABoneOrStickLeadsToTugPlay()
    {
        // Only the name decides the toy's kind: named Ball, the fetch does not lead to tug play;
        // renamed Stick, it does, and the joint stays.
        var ball = Bone;
        ball.name = "Ball";
        Fetch(ball, 2);
        Assert.False(DogAnimator.GetBool("Playing"));

        ball.name = "Stick";
        Fetch(ball, 2);
        Assert.True(DogAnimator.GetBool("Playing"));
        Assert.NotNull(AttachPoint.GetComponent<FixedJoint>());
    }

    [Fact]
    public void TugOfWarSpringBreaksPastBreakForceAndAThrowPutsTheToyBack()
    {
        FetchToTug();
        // Grabbing the toy during tug replaces the FixedJoint with a SpringJoint that uses the
        // dog's breakForce.
        Dog.GrabbingToy(Bone);
        Engine.Frame();
        Assert.Null(AttachPoint.GetComponent<FixedJoint>());
        var spring = AttachPoint.GetComponent<SpringJoint>();
        Assert.Equal(Dog.breakForce, spring.breakForce);
        // A 2 m pull leaves the spring intact. A further 5 m jump breaks it in one frame, leaving
        // no joints and the dog idle.
        Bone.transform.position += new Vector3(0, 0, 2);
        Engine.Run(0.5f);
        Assert.NotNull(AttachPoint.GetComponent<SpringJoint>());

        Bone.transform.position += new Vector3(0, 0, 5);
        Engine.Frame();
        Assert.Empty(AttachPoint.GetComponents<Joint>());
        Assert.True(DogAnimator.GetBool("Idle"));

        FetchToTug();
        Dog.GrabbingToy(Bone);
        // Throwing during tug idles the dog and puts the toy back on a FixedJoint at the attach
        // point.
        Dog.BeginChase(Bone);
        Engine.Frame();
        Assert.True(DogAnimator.GetBool("Idle"));
        Assert.Same(Bone.GetComponent<Rigidbody>(), AttachPoint.GetComponent<FixedJoint>().connectedBody);
        Assert.Equal(AttachPoint.position, Bone.transform.position);

        // DropToy removes every joint from the attach point.
        Dog.DropToy();
        Assert.Empty(AttachPoint.GetComponents<Joint>());
    }

    [Fact]
    public void AGrabOutsideTugStopsTheChaseAndKeepsTheToyOffTheDogUntilTheNextThrow()
    {
        var boneCollider = Bone.GetComponent<Collider>();
        var dogCollider = Dog.GetComponent<Collider>();
        Throw(Bone);
        Engine.Run(0.5f);
        // Grabbing the toy mid-chase freezes the dog where it is and idles it. Collisions between
        // toy and dog are ignored until the next throw restores them.
        Dog.GrabbingToy(Bone);
        Vector3 at = Dog.transform.position;
        Engine.Run(1f);
        Assert.Equal(at, Dog.transform.position);
        Assert.True(DogAnimator.GetBool("Idle"));
        Assert.True(Physics.GetIgnoreCollision(boneCollider, dogCollider));

        Throw(Bone);
        Assert.False(Physics.GetIgnoreCollision(boneCollider, dogCollider));
    }

    [Fact]
    public void ToyCatcherMovesAToyToItsPointStopsItAndIdlesTheDog()
    {
        Throw(Bone);
        Engine.Run(0.5f);
        var body = Bone.GetComponent<Rigidbody>();
        // A moving bone placed at x = 7.5 near the ground is moved to ToyCatcherTeleport within
        // one frame. Its velocity is zeroed and the dog is switched from running to idle.
        Bone.transform.position = new Vector3(7.5f, 0.05f, 0);
        body.velocity = new Vector3(1, 0, 0);
        Engine.Frame();
        Assert.Equal(Find("ToyCatcherTeleport").transform.position, Bone.transform.position);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.True(DogAnimator.GetBool("Idle"));
        Assert.False(DogAnimator.GetBool("Running"));
    }

    [Fact]
    public void PettingStartsOnlyFromIdleWhenAHandTouchesAndStopsWhenItLeaves()
    {
        // While the dog runs after a throw, a hand at its head does not start petting. After
        // ForceIdle the same touch does.
        Throw(Bone, 7);
        Engine.Frame();
        Hand.position = Find("DogHead").transform.position;
        Engine.Frame();
        Assert.False(DogAnimator.GetBool("Petting"));
        Hand.position = Vector3.zero;
        Dog.ForceIdle();
        Engine.Frame();

        Hand.position = Find("DogHead").transform.position;
        Engine.Frame();
        Assert.True(DogAnimator.GetBool("Petting"));
        // While petting, PettingStrength is above zero and at most 1. Moving the hand away stops
        // petting and leaves the dog idle.
        Assert.InRange(DogAnimator.GetFloat("PettingStrength"), 0.0001f, 1f);
        Hand.position = Vector3.zero;
        Engine.Frame();
        Assert.False(DogAnimator.GetBool("Petting"));
        Assert.True(DogAnimator.GetBool("Idle"));
    }

    [Fact]
    public void EndingRunsThroughTheFenceToTheTargetsThenLoadsTheMenu()
    {
        // Pressing R must request the ending within 1.1 seconds.
        Engine.PressKey(KeyCode.R);
        Assert.True(Engine.RunUntil(() => Logs.Contains("Dog animation state request: ending"), 1.1f));
        // Once the ending runs, a chase or a petting touch must add no further state requests.
        int seen = Logs.Count;
        Dog.BeginChase(Bone);
        Dog.OnTouchPettingInteractable();
        Assert.DoesNotContain(Logs.Skip(seen), l => l.StartsWith("Dog animation state request"));

        // Within six seconds the bounds object is off, the intact fence is swapped for the broken
        // one, and the last two clips played are the fence break and the barking run.
        Assert.True(Engine.RunUntil(() => !Dog.bounds.activeSelf, 6));
        Assert.False(Dog.yardFence.activeSelf);
        Assert.True(Dog.brokenYardFence.activeSelf);
        var sounds = Dog.GetComponent<DogSounds>();
        Assert.Equal(new[] { sounds.breakFence, sounds.barkingRun }, sounds.audioSource.played.TakeLast(2));

        // Past z = 12.9 the ending jump starts. The yard stays loaded for 29 more seconds, and the
        // menu is loaded within 3 seconds after that.
        Assert.True(Engine.RunUntil(() => Dog.transform.position.z > 12.9f, 8));
        Assert.True(DogAnimator.GetBool("EndingJump"));
        Engine.Run(29f);
        Assert.Equal(1, Engine.SceneIndex);
        Engine.Run(3f);
        Assert.Equal(0, Engine.SceneIndex);
    }

    [Fact]
    public void EndingStartsAfterFiveMinutesOfPlay()
    {
        // 299 seconds are not enough and 300.1 are, so the ending begins at the five-minute mark.
        Engine.Run(299f);
        Assert.DoesNotContain("Dog animation state request: ending", Logs);
        Engine.Run(1.1f);
        Assert.Contains("Dog animation state request: ending", Logs);
    }

    [Fact]
    public void IdleNeverRepeatsItsLastVariant()
    {
        // Thirty rounds of chase then ForceIdle must each pick a RandomIdle from 0 to 6 that
        // differs from the previous one.
        int last = DogAnimator.GetInteger("RandomIdle");
        for (int i = 0; i < 30; i++)
        {
            Dog.BeginChase(Bone);
            Dog.ForceIdle();
            int next = DogAnimator.GetInteger("RandomIdle");
            Assert.InRange(next, 0, 6);
            Assert.NotEqual(last, next);
            last = next;
        }
    }

    [Fact]
    public void DogAndObjectSoundsPlayTheirClips()
    {
        var dog = Dog.GetComponent<DogSounds>();
        // Each Play method sets the source clip to one taken from its own list.
        dog.PlayBark();
        Assert.Contains(dog.audioSource.clip, dog.barks);
        dog.PlayGrowl();
        Assert.Contains(dog.audioSource.clip, dog.growls);
        dog.PlayPant();
        Assert.Contains(dog.audioSource.clip, dog.pants);

        var bone = Bone.GetComponent<ObjectSounds>();
        // The first frame plays a grass impact for the bone. Placing it against the frisbee then
        // plays a clip from woodImpact.
        Engine.Frame();
        Assert.Contains(bone.audioSource.played.Last(), bone.grassImpact);
        Bone.transform.position = Find("Frisbee").transform.position + new Vector3(0, 0, 0.2f);
        Engine.Frame();
        Assert.Contains(bone.audioSource.played.Last(), bone.woodImpact);
    }
}
