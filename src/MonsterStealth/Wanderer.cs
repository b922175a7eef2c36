/*
 * Picks, on each physics step, whether a character idles or walks and which of four directions it
 * faces, and reports each change to its Animator by trigger name. FixedUpdate adds elapsed time to
 * a state timer. Past minStateTime it may switch between idle and walking at random, and past
 * maxStateTime it always switches. While walking, four box casts look for solid colliders on each
 * side, and the character turns when the way ahead is blocked or its walk-straight timer runs out.
 * Nothing here moves the transform; Start must fill animator before the first transition.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MonsterStealth {
public class Wanderer : MonoBehaviour {
    /// <summary>
    /// ALERTED has no case in FixedUpdate, so in that state only timeInState keeps growing.
    /// </summary>
    protected enum WandererState { WALKING, IDLE, ALERTED};
    /// <summary>
    /// Each value maps to one animator trigger: WalkUp, WalkDown, WalkLeft or WalkRight.
    /// </summary>
    protected enum Direction { UP, DOWN, LEFT, RIGHT};

    /// <summary>
    /// Seconds in the current idle or walking state before random switching may start; maxStateTime
    /// is the point where a switch always happens.
    /// </summary>
    public float minStateTime;
    public float maxStateTime;
    [Range(0, 1)]
    public float stateChangeChance;
    // How far it will go before it turns, and how "wide" the view is
    [Range(0, 1)]
    public float turnDistance;
    [Range(0, 1)]
    public float turnWidth;

    /// <summary>
    /// Seconds of walking in one direction before random turning may start; past
    /// maxWalkStraightTime a turn is always asked for.
    /// </summary>
    public float minWalkStraightTime;
    public float maxWalkStraightTime;
    [Range(0, 1)]
    public float turnChance;

    /// <summary>
    /// Filled in Start from the same GameObject; both transitions call SetTrigger on it, so it must
    /// exist there.
    /// </summary>
    protected Animator animator;
    protected WandererState state = WandererState.IDLE;
    /// <summary>
    /// Starts as UP, the enum default, so the first walk heads up unless something changes it
    /// first.
    /// </summary>
    protected Direction direction;
    protected float timeInState = 0f;
    /// <summary>
    /// Only grows while walking and is reset only on a turn. Idling does not clear it, so a walk
    /// resumes with its old count.
    /// </summary>
    protected float timeWalkingStraight = 0f;

    void Start() {
        animator = GetComponent<Animator>();
    }

    void FixedUpdate() {
        // Inside FixedUpdate, Unity's Time.deltaTime gives the fixed timestep, so both timers
        // count physics-step time.
        timeInState += Time.deltaTime;
        switch (state) {
            case WandererState.IDLE:
                // Randomly start walking
                if (timeInState > maxStateTime) {
                    timeInState = 0;
                    TransitionToWalk();
                } else if (timeInState > minStateTime) {
                    // Unity's float Random.Range includes both ends. Rolling once per step makes
                    // stateChangeChance a per-step chance, not a per-second one. For example, with
                    // min 2 and max 5, each step between 2s and 5s of idling rolls once.
                    float roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < stateChangeChance) {
                        timeInState = 0;
                        TransitionToWalk();
                    }
                }
                break;
            case WandererState.WALKING:
                timeWalkingStraight += Time.deltaTime;
                bool turn = false;
                // Check if we should be idling
                if (timeInState > maxStateTime) {
                    timeInState = 0;
                    TransitionToIdle();
                    break;
                } else if (timeInState > minStateTime) {
                    float roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < stateChangeChance) {
                        timeInState = 0;
                        TransitionToIdle();
                        break;
                    }
                }
                // Sets turn only as a request. The direction switch below acts on it even when
                // nothing blocks the way ahead.
                if (timeWalkingStraight > maxWalkStraightTime) {
                    turn = true;
                } else if (timeWalkingStraight > minWalkStraightTime) {
                    float roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < turnChance) {
                        turn = true;
                    }
                }
                bool blockedUp = false;
                bool blockedRight = false;
                bool blockedDown = false;
                bool blockedLeft = false;
                // The cast box is turnWidth by turnWidth world units with no rotation. turnDistance,
                // kept to 0..1 by its Range, is how far it sweeps.
                Vector2 castSize = new Vector2( turnWidth, turnWidth );
                //Raycasting for altered paths
                RaycastHit2D[] hitsUp = Physics2D.BoxCastAll(transform.position, castSize, 0, Vector2.up, turnDistance);
                // Hits on this object's own collider and on triggers are dropped, so only other
                // solid colliders count as a block. The list is only counted.
                ArrayList hitsFiltered = new ArrayList();
                for (var i = 0; i < hitsUp.Length; i++) {
                    if (hitsUp[i].collider.gameObject == gameObject) {
                        continue;
                    }
                    if (hitsUp[i].collider.isTrigger) {
                        continue;
                    }
                    hitsFiltered.Add(hitsUp[i]);
                }
                if (hitsFiltered.Count > 0) {
                    blockedUp = true;
                }
                // Same cast and filter as above, for the right side. The list is rebuilt so
                // earlier hits do not carry over.
                RaycastHit2D[] hitsRight = Physics2D.BoxCastAll(transform.position, castSize, 0f, Vector2.right, turnDistance);
                hitsFiltered = new ArrayList();
                for (var i = 0; i < hitsRight.Length; i++) {
                    if (hitsRight[i].collider.gameObject == gameObject) {
                        continue;
                    }
                    if (hitsRight[i].collider.isTrigger) {
                        continue;
                    }
                    hitsFiltered.Add(hitsRight[i]);
                }
                if (hitsFiltered.Count > 0) {
                    blockedRight = true;
                }
                RaycastHit2D[] hitsDown = Physics2D.BoxCastAll(transform.position, castSize, 0, Vector2.down, turnDistance);
                hitsFiltered = new ArrayList();
                for (var i = 0; i < hitsDown.Length; i++) {
                    if (hitsDown[i].collider.gameObject == gameObject) {
                        continue;
                    }
                    if (hitsDown[i].collider.isTrigger) {
                        continue;
                    }
                    hitsFiltered.Add(hitsDown[i]);
                }
                if (hitsFiltered.Count > 0) {
                    blockedDown = true;
                }
                RaycastHit2D[] hitsLeft = Physics2D.BoxCastAll(transform.position, castSize, 0f, Vector2.left, turnDistance);
                hitsFiltered = new ArrayList();
                for (var i = 0; i < hitsLeft.Length; i++) {
                    if (hitsLeft[i].collider.gameObject == gameObject) {
                        continue;
                    }
                    if (hitsLeft[i].collider.isTrigger) {
                        continue;
                    }
                    hitsFiltered.Add(hitsLeft[i]);
                }
                if (hitsFiltered.Count > 0) {
                    blockedLeft = true;
                }
                // Each branch turns for the same reason, ahead blocked or turn requested. If both
                // sides are blocked it reverses, even when behind is blocked too. If one side is
                // blocked it takes the other. If neither is, it picks one at random. Any turn
                // resets timeWalkingStraight.
                switch (direction) {
                    case Direction.UP:
                        if (blockedUp || turn) {
                            timeWalkingStraight = 0;
                            if (blockedLeft && blockedRight) {
                                direction = Direction.DOWN;
                                animator.SetTrigger("WalkDown");
                            } else if (blockedLeft) {
                                direction = Direction.RIGHT;
                                animator.SetTrigger("WalkRight");
                            } else if (blockedRight) {
                                direction = Direction.LEFT;
                                animator.SetTrigger("WalkLeft");
                            } else {
                                // The int Random.Range leaves out its upper bound, so sideRoll is
                                // 0 or 1 with equal odds.
                                int sideRoll = UnityEngine.Random.Range(0, 2);
                                if (sideRoll == 0) {
                                    direction = Direction.RIGHT;
                                    animator.SetTrigger("WalkRight");
                                } else {
                                    direction = Direction.LEFT;
                                    animator.SetTrigger("WalkLeft");
                                }
                            }
                        }
                        break;
                    // Mirrors UP, with up and down as the sides. For example, right blocked and
                    // only up blocked leads to DOWN.
                    case Direction.RIGHT:
                        if (blockedRight || turn) {
                            timeWalkingStraight = 0;
                            if (blockedUp && blockedDown) {
                                direction = Direction.LEFT;
                                animator.SetTrigger("WalkLeft");
                            } else if (blockedUp) {
                                direction = Direction.DOWN;
                                animator.SetTrigger("WalkDown");
                            } else if (blockedDown) {
                                direction = Direction.UP;
                                animator.SetTrigger("WalkUp");
                            } else {
                                int sideRoll = UnityEngine.Random.Range(0, 2);
                                if (sideRoll == 0) {
                                    direction = Direction.UP;
                                    animator.SetTrigger("WalkUp");
                                } else {
                                    direction = Direction.DOWN;
                                    animator.SetTrigger("WalkDown");
                                }
                            }
                        }
                        break;
                    // Same rule as UP with the reverse direction swapped. If left and right are
                    // both blocked, it goes back UP.
                    case Direction.DOWN:
                        if (blockedDown || turn) {
                            timeWalkingStraight = 0;
                            if (blockedLeft && blockedRight) {
                                direction = Direction.UP;
                                animator.SetTrigger("WalkUp");
                            } else if (blockedLeft) {
                                direction = Direction.RIGHT;
                                animator.SetTrigger("WalkRight");
                            } else if (blockedRight) {
                                direction = Direction.LEFT;
                                animator.SetTrigger("WalkLeft");
                            } else {
                                int sideRoll = UnityEngine.Random.Range(0, 2);
                                if (sideRoll == 0) {
                                    direction = Direction.RIGHT;
                                    animator.SetTrigger("WalkRight");
                                } else {
                                    direction = Direction.LEFT;
                                    animator.SetTrigger("WalkLeft");
                                }
                            }
                        }
                        break;
                    // Same rule as RIGHT. If up and down are both blocked, it reverses to RIGHT.
                    case Direction.LEFT:
                        if (blockedLeft || turn) {
                            timeWalkingStraight = 0;
                            if (blockedUp && blockedDown) {
                                direction = Direction.RIGHT;
                                animator.SetTrigger("WalkRight");
                            } else if (blockedUp) {
                                direction = Direction.DOWN;
                                animator.SetTrigger("WalkDown");
                            } else if (blockedDown) {
                                direction = Direction.UP;
                                animator.SetTrigger("WalkUp");
                            } else {
                                int sideRoll = UnityEngine.Random.Range(0, 2);
                                if (sideRoll == 0) {
                                    direction = Direction.UP;
                                    animator.SetTrigger("WalkUp");
                                } else {
                                    direction = Direction.DOWN;
                                    animator.SetTrigger("WalkDown");
                                }
                            }
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Only changes state and fires the trigger. The caller has already cleared timeInState, and
    /// direction is kept for the next walk.
    /// </summary>
    protected void TransitionToIdle() {
        state = WandererState.IDLE;
        animator.SetTrigger("Idle");
    }
    /// <summary>
    /// Resumes in the last direction faced and fires that direction's walk trigger. It does not
    /// check for blocks; the first walking step's casts handle that.
    /// </summary>
    protected void TransitionToWalk() {
        state = WandererState.WALKING;
        switch (direction) {
            case Direction.UP:
                animator.SetTrigger("WalkUp");
                break;
            case Direction.RIGHT:
                animator.SetTrigger("WalkRight");
                break;
            case Direction.DOWN:
                animator.SetTrigger("WalkDown");
                break;
            case Direction.LEFT:
                animator.SetTrigger("WalkLeft");
                break;
        }
    }
}
}
