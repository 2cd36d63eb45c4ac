/*
 * Holds the timing and state of one input of the active trick line during a run. The constructor
 * maps the line's times into run time by dividing by the line's playSpeed, then derives the
 * input's window bounds from its TrickInput and GameManager's tuning data. IsGoodInput and
 * IsBadHold compare a given time and GameInputManager's current flags against those bounds.
 * isHolding is only read in this class, so whatever drives a hold input must keep it current.
 */
using System;
using UnityEngine;

[Serializable]
public class ActiveInputData
{
    public Transform prefab;

    public Transform obj;

    public Transform markerObj;

    public TrickLineInputData inputData;

    public TrickInputGUIData guiData;

    public float startTime;

    public float sweetStartTime;

    public float releaseStartTime;

    public float endTime;

    public float base_time;

    /// <summary>
    /// -1 marks an input with no end time, and the constructor keeps it as -1.
    /// </summary>
    public float base_endTime = -1f;

    public float base_holdMovementTime = -1f;

    public float variableTime_Early;

    public float variableTime_Good;

    public float variableTime_EarlyAlt;

    public float variableTime_GoodAlt;

    public float markerSpawnTime = -1f;

    public float outerSize;

    public float innerSize;

    public float tapValue;

    public bool isDone;

    public bool hasPlayedSFX;

    public bool isHolding;

    public float holdingTime;

    public Vector3 lastPosition = Vector3.zero;

    public ActiveInputData(Transform prefab, TrickLineInputData inputData)
    {
        this.prefab = prefab;
        this.inputData = inputData;
        // Dividing by playSpeed maps line time to run time: time 4 at playSpeed 2 gives base_time
        // 2.
        this.base_time = inputData.time / GameManager.activeTrickLine.playSpeed;
        // The -1 marker is copied unscaled so it stays recognisable; scaled at speed 2 it would
        // become -0.5.
        if (inputData.endTime == -1f)
        {
            this.base_endTime = inputData.endTime;
        }
        else
        {
            this.base_endTime = inputData.endTime / GameManager.activeTrickLine.playSpeed;
        }
        if (inputData.holdMovementTime == -1f)
        {
            this.base_holdMovementTime = inputData.holdMovementTime;
        }
        else
        {
            this.base_holdMovementTime = inputData.holdMovementTime / GameManager.activeTrickLine.playSpeed;
        }
        // The window opens WindowLength before the hit time: base_time 2 and WindowLength 0.5 give
        // startTime 1.5.
        this.startTime = this.base_time - inputData.trickInput.WindowLength;
        this.sweetStartTime = this.base_time - GameManager.tuningData.Inpt_Sweet;
        if (GUIHudScreen.IsHoldInput(inputData.trickInput.inputType))
        {
            // A hold's window closes at its scaled end time, and its release window and
            // release-side bounds are measured from there, as the press-side ones are from
            // startTime.
            this.endTime = this.base_endTime;
            this.releaseStartTime = this.endTime - inputData.trickInput.ReleaseWindowLength;
            // With startTime 1.5, EarlyLength 0.1 and GoodLength 0.2, Early is 1.6 and Good is
            // 1.8; GUIHudScreen.Judge rates a hit before 1.6 early, before 1.8 good, and later
            // perfect.
            this.variableTime_Early = this.startTime + inputData.trickInput.EarlyLength;
            this.variableTime_Good = this.variableTime_Early + inputData.trickInput.GoodLength;
            this.variableTime_EarlyAlt = this.releaseStartTime + inputData.trickInput.ReleaseEarlyLength;
            this.variableTime_GoodAlt = this.variableTime_EarlyAlt + inputData.trickInput.ReleaseGoodLength;
        }
        else
        {
            // A non-hold window spans [base_time - WindowLength, base_time]. For inputs outside
            // IsVariableRewardInput, such as Rapid_Tap, the variable bounds stay 0.
            this.endTime = this.base_time;
            if (GUIHudScreen.IsVariableRewardInput(inputData.trickInput.inputType))
            {
                this.variableTime_Early = this.startTime + inputData.trickInput.EarlyLength;
                this.variableTime_Good = this.variableTime_Early + inputData.trickInput.GoodLength;
            }
        }
        // The marker appears Input_MarkerLifeTime before the window opens.
        this.markerSpawnTime = this.startTime - GameManager.tuningData.Input_MarkerLifeTime;
        if (GUIHudScreen.IsTapInput(inputData.trickInput.inputType))
        {
            this.outerSize = GameManager.tuningData.Input_TapOuterSize;
            this.innerSize = GameManager.tuningData.Input_TapInnerSize;
        }
        else
        {
            this.outerSize = GameManager.tuningData.Input_OuterSize;
            this.innerSize = GameManager.tuningData.Input_InnerSize;
        }
    }

    /// <summary>
    /// Bounds are inclusive, and the first branch matching the input's kind decides the result.
    /// </summary>
    public bool IsGoodInput(float inputTime)
    {
        bool result = false;
        bool tapDown = GameInputManager.instance.IsInput(GameInputFlags.Tap_Down);
        // Autoplay hits at the good bound unless that bound reaches base_time, in which case it
        // uses the early bound. Where the bounds stayed 0, autoplay accepts the input from time 0
        // up to the window's close.
        float autoPlayStartTime = (this.variableTime_Good >= this.base_time) ? this.variableTime_Early : this.variableTime_Good;
        if (GUIHudScreen.IsHoldInput(this.inputData.trickInput.inputType))
        {
            bool tapReleased = GameInputManager.instance.IsInput(GameInputFlags.Tap_Release);
            // While the input is held, autoplay waits for the release side's good bound.
            if (this.isHolding)
            {
                autoPlayStartTime = this.variableTime_GoodAlt;
            }
            // A hit is a press in [startTime, base_time] when not yet holding, or a release in
            // [releaseStartTime, endTime], or autoplay within the range that matches the hold
            // state.
            if (((inputTime >= this.startTime && inputTime <= this.base_time && tapDown && !this.isHolding) || (inputTime >= this.releaseStartTime && inputTime <= this.endTime && tapReleased)) || (inputTime >= autoPlayStartTime && inputTime <= this.base_time && GUIHudScreen.instance.AutoPlay && !this.isHolding) || (inputTime >= autoPlayStartTime && inputTime <= this.endTime && GUIHudScreen.instance.AutoPlay && this.isHolding))
            {
                result = true;
            }
        }
        else if (this.inputData.dir == TrickInputDirection.None)
        {
            if ((inputTime >= this.startTime && inputTime <= this.endTime && tapDown) || (inputTime >= autoPlayStartTime && inputTime <= this.endTime && GUIHudScreen.instance.AutoPlay))
            {
                result = true;
            }
        }
        else if (inputTime >= autoPlayStartTime && inputTime <= this.endTime && GUIHudScreen.instance.AutoPlay)
        {
            result = true;
        }
        else if (inputTime >= this.startTime && inputTime <= this.endTime)
        {
            // Directional inputs ignore taps: only the swipe flag matching dir counts, and any
            // other dir value leaves the result false.
            switch (this.inputData.dir)
            {
                case TrickInputDirection.Up:
                    if (GameInputManager.instance.IsInput(GameInputFlags.Swipe_Up))
                    {
                        result = true;
                    }
                    break;
                case TrickInputDirection.Down:
                    if (GameInputManager.instance.IsInput(GameInputFlags.Swipe_Down))
                    {
                        result = true;
                    }
                    break;
                case TrickInputDirection.Left:
                    if (GameInputManager.instance.IsInput(GameInputFlags.Swipe_Left))
                    {
                        result = true;
                    }
                    break;
                case TrickInputDirection.Right:
                    if (GameInputManager.instance.IsInput(GameInputFlags.Swipe_Right))
                    {
                        result = true;
                    }
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// For hold inputs only, returns true at the first broken rule: released before base_time,
    /// released after base_time but before the release window, not holding once base_time has
    /// passed, or still holding past base_endTime. Every other input kind returns false.
    /// </summary>
    public bool IsBadHold(float inputTime)
    {
        bool tapReleased = GameInputManager.instance.IsInput(GameInputFlags.Tap_Release);
        if (GUIHudScreen.IsHoldInput(this.inputData.trickInput.inputType))
        {
            if (inputTime >= this.startTime && inputTime < this.base_time && tapReleased)
            {
                return true;
            }
            // A release at exactly base_time matches neither of the first two checks, because both
            // exclude base_time.
            if (inputTime > this.base_time && inputTime < this.releaseStartTime && tapReleased)
            {
                return true;
            }
            if (inputTime > this.base_time && !this.isHolding)
            {
                return true;
            }
            if (inputTime > this.base_endTime && this.isHolding)
            {
                return true;
            }
        }
        return false;
    }
}
