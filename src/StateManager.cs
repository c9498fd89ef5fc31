/*
 * Runs the game's screen flow as a state machine. Each State exposes Rx streams for start, end,
 * per-frame update and fixed update, and the manager forwards Unity's Update and FixedUpdate to
 * whichever state is current. Allowed transitions are declared once in Awake through overloaded
 * comparison operators, and a ShiftTo along an undeclared edge is silently ignored. On a
 * transition the old state's end stream fires before current changes and the new state's start
 * stream fires after it, so a start handler can already request the next shift.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System;
using HyperCasual;

public class StateManager : SingletonMonoBehaviour<StateManager>
{
    /// <summary>
    /// A named node that holds its outgoing transitions and the subjects other code subscribes to.
    /// </summary>
    public class State
    {
        private Subject<Unit> StartSubject = new Subject<Unit>();
        private Subject<Unit> EndSubject = new Subject<Unit>();
        private Subject<Unit> UpdateSubject = new Subject<Unit>();
        private Subject<Unit> FixedUpdateSubject = new Subject<Unit>();

        /// <summary>
        /// Outgoing edges; being a HashSet, declaring the same edge twice adds nothing.
        /// </summary>
        private HashSet<State> nextStates = new HashSet<State>();

        public State(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IObservable<Unit> OnStart { get => StartSubject; }

        public IObservable<Unit> OnEnd { get => EndSubject; }

        public IObservable<Unit> OnUpdate { get => UpdateSubject; }

        public IObservable<Unit> OnFixedUpdate { get => FixedUpdateSubject; }

        /// <summary>
        /// Side-effecting operator: it records current → next as an allowed edge and returns true
        /// only when that edge was already present.
        /// </summary>
        public static bool operator >(State current, State next)
        {
            return !current.nextStates.Add(next);
        }

        /// <summary>
        /// Reversed form: next &lt; prev records prev → next, so a pair like Title &gt; SkinUI |
        /// Title &lt; SkinUI declares both directions.
        /// </summary>
        public static bool operator <(State next, State prev)
        {
            return prev > next;
        }

        private bool CanShiftTo(State next)
        {
            return this.nextStates.Contains(next);
        }

        /// <summary>
        /// The end event is raised on the manager's static current, not on this; callers go through
        /// StateManager.ShiftTo, where this is current.
        /// </summary>
        public void ShiftTo(State next)
        {
            if (!CanShiftTo(next)) return;

            current.EndSubject.OnNext(Unit.Default);
            current = next;
            next.StartSubject.OnNext(Unit.Default);
        }

        public void Update()
        {
            UpdateSubject.OnNext(Unit.Default);
        }

        public void FixedUdate()
        {
            FixedUpdateSubject.OnNext(Unit.Default);
        }
    }

    // set up all state
    public static readonly State Init = new State("Init");
    public static readonly State Title = new State("Title");
    public static readonly State SkinUI = new State("Skin");
    public static readonly State SettingUI = new State("Setting");
    public static readonly State Matching = new State("Matching");
    public static readonly State CountDown = new State("CountDown");
    public static readonly State Game = new State("Game");
    public static readonly State LosePlayer = new State("Lose");
    public static readonly State Success = new State("Success");
    public static readonly State Result = new State("Result");
    public static readonly State RouletteUI = new State("Roulette");
    public static readonly State Back = new State("Back");
    public static readonly State Tournament = new State("Tournament");

    /// <summary>
    /// Shared by all states; only Awake and State.ShiftTo assign it.
    /// </summary>
    private static State current;

    void Awake()
    {
        // set State transition
        Application.targetFrameRate = 60;

        current = Init;

        bool verify = false;
        // The non-short-circuit | evaluates every comparison regardless of earlier results, and
        // each comparison registers its edge; the combined value is true only if some edge is
        // declared twice.
        verify |= Init        > Title |

                  Title       > SkinUI |
                  Title       < SkinUI |

                  Title       > SettingUI |
                  Title       < SettingUI |

                  Title       > Matching |
                  Matching    > CountDown |
                  CountDown   > Game |
                  Game        > LosePlayer |
                  Game        > Success |
                  LosePlayer  > Result |
                  Success     > Result |
                  Result      > RouletteUI |
                  Result      > Back |
                  RouletteUI  > Back |
                  Back        > Title |

                  Tournament  > Title |
                  Tournament  < Title |
                  Tournament  > Matching;
    }

    void Start()
    {

        Debug.Log("StateManager_ShiftTo=============");

        // Init is left for Title two frames after Start, which is when every subscriber to
        // Init.OnEnd runs.
        Observable.TimerFrame(2).Subscribe(_ => {
            ShiftTo(Title);
        });

        // Losing moves to the result screen automatically one second after the Lose state begins.
        LosePlayer.OnStart.Delay(TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            ShiftTo(Result);
        });

        // Back is a pass-through: current is already Back when its start event fires, so this
        // nested shift ends Back and starts Title within the same call.
        Back.OnStart.Subscribe(_ =>
        {
            ShiftTo(Title);
        });
    }

    void Update()
    {
        current.Update();
    }

    void FixedUpdate()
    {
        current.FixedUdate();
    }

    /// <summary>
    /// Coroutine that requests Title after sec seconds, subject to the same edge check.
    /// </summary>
    IEnumerator Timer(float sec)
    {
        yield return new WaitForSeconds(sec);
        ShiftTo(Title);
    }

    public void ShiftTo(State next)
    {
        current.ShiftTo(next);
    }

    /// <summary>
    /// Compares by reference; states are the static instances above.
    /// </summary>
    public bool NowStateIs(State dest)
    {
        return current == dest;
    }
}
