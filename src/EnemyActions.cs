using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs configured actions as coroutines on the enemy; Init must be called before StartActions
/// because ActionLoop and PlayAnimation read MainComponent and AnimComp.
/// </summary>
public class EnemyActions : MonoBehaviour
{
    //Class that store all Actions
    [System.Serializable]
    public class Action
    {
        public string ActionName; //Override the default name so we can look for StartAction from other script

        public float StartDelay; //Delay before firing Start

        /// <summary>
        /// Zero means the loop body never runs; the start delay and touch damage change still
        /// apply.
        /// </summary>
        public int LoopTimes; //How many times the loop will be executed? -1 means infinite
        public float LoopIntervalMin; //Minimum delay for looping
        public float LoopIntervalMax; //Maximum delay for looping

        public BulletPoint[] BulletPoints;
        /// <summary>
        /// Passed unchanged to every BulletPoint in this action, so all points fire the same
        /// pattern index.
        /// </summary>
        public int PatternIndex; //What pattern index this bullet has

        public BeamPoint[] BeamPoints;

        public string AnimationString; //Animation clip string
        public float AnimationSpeed;
        public bool StartFromEnd; //Tick on this to play animation reversed (usually used for disable animation)
        /// <summary>
        /// Only takes effect when this object also has an EnemyTint component; otherwise auto
        /// tinting is switched back on each loop.
        /// </summary>
        public bool DisableAutoTint; //Because we have custom tinting system, we should disable auto tinting on this EnemySprite, else it will result bug on color

        public int AddHealth; // Increment to this Enemy health (like heal actions)
        public int ChangeTouchDamage; //Change Enemy touch damage every loop calling

        public Enemy[] Sprites; //This is target sprite for color tinting
        public Color TargetColor;

        public Enemy TargetEnemy; //This is target Enemy to change state
        public string StateName; //This is selected state name that will used on targetted Enemy

        public Transform ScaleTarget; //This is target object for scaling action
        public float ScaleValue;
    }

    public Action[] Actions;
    Enemy MainComponent;
    Animation AnimComp;
    AnimationState CurrentPlaying;
    /// <summary>
    /// Holds only the most recent loop-interval wait, so StopActions can cancel that nested wait as
    /// well as the loops.
    /// </summary>
    IEnumerator ActionDelay;
    /// <summary>
    /// Name of the first clip ever played; OnEnable replays it on respawn.
    /// </summary>
    string firstPlayed;

    public void Init(Enemy Main)
    {
        MainComponent = Main;
        AnimComp = GetComponent<Animation>();
    }

    public void StartActions(int[] ActionIndexes)
    {
        //Start for every actions on index
        for (int i = 0; i < ActionIndexes.Length; i++)
        {
            // Started by name so StopActions can stop every running ActionLoop with one
            // StopCoroutine call, including several actions at once.
            StartCoroutine("ActionLoop", ActionIndexes[i]);
        }
    }

    /// <summary>
    /// The start-delay wait is not stored, so a loop stopped during its StartDelay leaves that wait
    /// running.
    /// </summary>
    public void StopActions()
    {
        //Stop last action delay
        if (ActionDelay != null)
            StopCoroutine(ActionDelay);

        //Stop all type of action
        StopCoroutine("ActionLoop");
    }

    IEnumerator ActionLoop(int ActionIndex)
    {
        // Index must be within Actions; an out-of-range value throws when the coroutine starts.
        Action Action = Actions[ActionIndex];

        //Delay before action start
        if (Action.StartDelay > 0)
            yield return StartCoroutine(MainComponent.ThinkWait(Action.StartDelay));

        //Change Enemy touch damage
        if (Action.ChangeTouchDamage > 0)
            MainComponent.ChangeTouchDamage(Action.ChangeTouchDamage);

        //If looptimes is -1 it will be repeated infinitely
        int Quota = Action.LoopTimes;
        // Negative LoopTimes never reaches zero, so -1 (or any negative) repeats until stopped; 3
        // runs the body three times.
        while (Quota != 0)
        {
            if (Quota > 0)
                Quota--;

            //Add Enemy health
            if (Action.AddHealth > 0)
                MainComponent.Heal(Action.AddHealth);

            //Bullet usage
            for (int b = 0; b < Action.BulletPoints.Length; b++)
            {
                // BulletPoints and BeamPoints must be non-null arrays; an empty array simply fires
                // nothing.
                Action.BulletPoints[b].FirePattern(Action.PatternIndex);
            }

            //Beam usage
            for (int b = 0; b < Action.BeamPoints.Length; b++)
            {
                Action.BeamPoints[b].FireBeam();
            }

            //Animation /w speed
            if (Action.AnimationSpeed != 0)
                PlayAnimation(Action.AnimationString, Action.AnimationSpeed, Action.StartFromEnd);

            // Re-evaluated every loop, so the tint setting follows the action that looped last.
            if (Action.DisableAutoTint && GetComponent<EnemyTint>())
                MainComponent.DisableColorUpdate(true);
            else if(MainComponent)
                MainComponent.DisableColorUpdate(false);

            //Color tinting
            if (Action.TargetColor.a > 0)
                for (int s = 0; s < Action.Sprites.Length; s++)
                    Action.Sprites[s].SetDefaultColor(Action.TargetColor);

            //State changing
            if (Action.TargetEnemy != null)
                Action.TargetEnemy.ChangeState(Action.StateName);

            //Scaling
            if (Action.ScaleTarget != null)
                Action.ScaleTarget.localScale = new Vector3(Action.ScaleValue, Action.ScaleValue, 1);

            //Delay between action loop
            ActionDelay = MainComponent.ThinkWait(Random.Range(Action.LoopIntervalMin, Action.LoopIntervalMax));
            // Each interval is drawn anew, e.g. min 1 and max 3 gives any wait from 1 to 3, scaled
            // by ThinkWait.
            yield return StartCoroutine(ActionDelay);
        }
    }

    /// <summary>
    /// The clip named clipName must exist on the Animation component, or the indexer returns null and
    /// the speed assignment throws.
    /// </summary>
    void PlayAnimation(string clipName, float Speed, bool StartFromEnd)
    {
        //Keep track first played animation
        if (string.IsNullOrEmpty(firstPlayed))
        {
            firstPlayed = clipName;
        }

        //Set speed and check if start from end then set time to clip length
        CurrentPlaying = AnimComp[clipName];
        // Speed is multiplied by ThinkSpeed so animations slow and speed up with the enemy's
        // thinking rate.
        CurrentPlaying.speed = Speed * MainComponent.ThinkSpeed;
        // Setting time to the clip length lets a negative speed play the clip backwards from its
        // end.
        if (StartFromEnd)
            CurrentPlaying.time = CurrentPlaying.length;
        AnimComp.Play(clipName);
    }

    /// <summary>
    /// OnEnable can run before Init on first activation; firstPlayed is empty then, so AnimComp is
    /// not touched.
    /// </summary>
    private void OnEnable()
    {
        //On every time this enemy respawn it resets back to start animation
        if (!string.IsNullOrEmpty(firstPlayed))
        {
            AnimComp[firstPlayed].time = 0;
            // Speed -1 from time 0 drives the clip back to its start pose immediately on respawn.
            AnimComp[firstPlayed].speed = -1;
            AnimComp.Play(firstPlayed);
        }
    }

    public void SetAnimationSpeed(float value)
    {
        // CurrentPlaying stays null until PlayAnimation runs, so a clip playing before any action
        // keeps its speed.
        if (AnimComp != null && AnimComp.isPlaying && CurrentPlaying != null)
        {
            CurrentPlaying.speed = value;
        }
    }
}
