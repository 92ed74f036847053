using System.Collections;
using UnityEngine;
using Zinnia.Action;
using Object = System.Object;

/// <summary>
/// Turns the target by a fixed yaw step per input, then locks further turns for Delay seconds.
/// </summary>
public class SnapTurn : MonoBehaviour
{
    // The current turn direction.
    public Enums.Directions Direction = Enums.Directions.None;

    // The amount of time to lock for.
    public float Delay = 0.1f;
    // The amount to turn by in the current direction.
    public float Amount = 15f;

    // The transform to turn.
    public Transform TurnTarget;
    // The boolean actions to use for detecting button and axis pressed.
    public BooleanAction ControlPressed;
    public BooleanAction ControlLeft;
    public BooleanAction ControlRight;
    public BooleanAction ControlNone;

    /// <summary>
    /// Set by DelayLock so held or repeated input cannot turn again until the delay ends.
    /// </summary>
    private bool _locked = false;
    
    /// <summary>
    /// Responsible for listening for valid X axis and button input.
    /// </summary>
    void OnEnable ()
    {
        // Listeners are removed in OnDisable, so a disabled SnapTurn (snap turn off) never turns.
        ControlPressed.Activated.AddListener(SnapTurnPlayer);
        ControlLeft.Activated.AddListener(Left);
        ControlRight.Activated.AddListener(Right);
        ControlNone.Activated.AddListener(None);
    }

    private void OnDisable()
    {
        ControlPressed.Activated.RemoveListener(SnapTurnPlayer);
        ControlLeft.Activated.RemoveListener(Left);
        ControlRight.Activated.RemoveListener(Right);
        ControlNone.Activated.RemoveListener(None);
        
    }

    
    /// <summary>
    /// Responsible for rotating the player in the global vertical access.
    /// </summary>
    /// <param name="state">The state of the controls axis and control button.</param>
    private void SnapTurnPlayer(bool state)
    {
        // Only a press (true) turns; a release or a press during the lock is ignored.
        if (state == false || _locked) return;

        if (Direction == Enums.Directions.None) return;

        // The lock starts before rotating, so a second event in the same frame is already blocked.
        StartCoroutine(DelayLock());
        
        if (Direction == Enums.Directions.Left)
        {
            TurnTarget.Rotate(new Vector3(0.0f, -Amount, 0.0f));
        }
        if (Direction == Enums.Directions.Right)
        {
            TurnTarget.Rotate(new Vector3(0.0f, Amount, 0.0f));
        }

        // Direction is cleared so one axis push yields one turn; a new Left or Right event must
        // set it again.
        Direction = Enums.Directions.None;

    }

    /// <summary>
    /// Rotate the player left
    /// </summary>
    /// <param name="state">true-Left will be active.</param>
    public void Left(bool state)
    {
        if (state == false) return;
        Direction = Enums.Directions.Left;
        // A direction event turns at once, without waiting for ControlPressed.
        SnapTurnPlayer(state);
    }

    /// <summary>
    /// Rotate the player right
    /// </summary>
    /// <param name="state">true-Right will be active.</param>
    public void Right(bool state)
    {
        if (state == false) return;
        Direction = Enums.Directions.Right;
        SnapTurnPlayer(state);
    }
    
    
    public void None(bool state)
    {
        if (state == false) return;
        // Clears the direction so a later ControlPressed alone does nothing.
        Direction = Enums.Directions.None;
    }

    private IEnumerator DelayLock()
    {
        _locked = true;
        yield return new WaitForSeconds(Delay);
        _locked = false;
    }
}
