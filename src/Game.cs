/*
 * Runs the bubble-popping round for the active level. StartGame picks the level, resets GameData
 * and schedules bubbles to drop from a shuffled set of spawn points. Each tap goes through
 * TouchMade: it finds a bubble, flood-fills its same-type neighbours, scores the group and
 * destroys it. Destroyed bubbles are replaced until the level's bubble budget runs out. The static
 * Pool is the shared list of live, tappable bubbles. Physics helpers, input and scoring all read
 * it, and CompleteGame ends the round when the timer fires or the pool holds only stones and
 * skulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.DataStructures;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Game : Engine {
	public Transform FrameTransform;
	public Transform BubblesTransform;
	/// <summary>
	/// Holds only bubbles that are still in play. Bubbles are taken out of it as soon as they are
	/// burst, even though their disposal is delayed, so anything iterating it never sees a dying
	/// bubble.
	/// </summary>
	public static readonly List<Bubble> Pool = new List<Bubble>();
	public GameData GameData;

	public LevelBase ActiveLevel;
    /// <summary>
    /// Unused spawn points for the current fill. GetBubbleDropPosition refills it when it is empty
    /// and removes each point as it is handed out.
    /// </summary>
    private List<Vector2> _bubbleDropPositions = new List<Vector2>();
    private readonly CryptoRandom _random = new CryptoRandom();

    /// <summary>
    /// Built anew on every access from the frame transform, so moving or scaling FrameTransform
    /// changes the play area at once. The transform's scale acts as the width and height.
    /// </summary>
    private Frame Frame
	{
		get { return new Frame(FrameTransform.localPosition, FrameTransform.localPosition + FrameTransform.localScale); }
	}
    public GameState State { get { return GameData.State; } set { GameData.State = value; } }
    public float Timeout { get { return ActiveLevel.Timeout; } }

    /// <summary>
    /// The profile must be initialised before its quality and brightness values are read and
    /// applied.
    /// </summary>
    public void Awake() {
        Profile.Initialize();
        SetPerformance(Profile.PhysXQuality);
        SetBrightness(Profile.Brightness);
    }

    public void Start() {
        try {
            Time.timeScale = 1;

            CameraHelper.SetOrthographicCamera(Frame);
            // Hides every level up front. ActivateLevel later marks a single one active.
            Levels.ForEach(i => i.QuickHide());

            // Timer expiry ends the round through the same path as an emptied pool. CompleteGame's
            // Running guard stops a second completion.
            Timer.TimeLeftEvent += CompleteGame;
        } catch (Exception ex) {
            Contract.Hang(ex);
        }
    }

    public void Update() {
        try {
            HandleInput();
        } catch (Exception ex) {
            Contract.Hang(ex);
        }
    }

    public void FixedUpdate() {
        try {
            if (GameData.State != GameState.Running)
                return;

            // Only the Water and Juice levels get the extra water simulation on top of normal
            // physics.
            if ((ActiveLevel.Id == LevelId.Water || ActiveLevel.Id == LevelId.Juice) && GameData.State == GameState.Running)
                WaterSimulator.SimulateWater(Pool, Frame);

            // Clamping runs before the fall check, so only bubbles that end up below y = -4 after
            // clamping are removed.
            ReturnOuterBubbles();
            DestroyFallenBubbles();
        } catch (Exception ex) {
            Contract.Hang(ex);
        }
    }

    public void StartGame(LevelId id) {
        ActivateLevel(id, false);
        _bubbleDropPositions.Clear();
        // The target is shown only when the player has already reached this level's progress
        // value.
        GameData = new GameData { State = GameState.Running, StartTime = Time.time, ShowTarget = Profile.Progress >= ActiveLevel.Progress };

        Timer.Reset();
        // The first fill asks for the level's performance limit. CreateBubbles still caps this at
        // the remaining BubblesInGame budget.
        CreateBubbles(ActiveLevel.BubblesPerformanceLimit);
        InterfaceManager.UpdateScore();
        InterfaceManager.UpdateTargetScore();
        MonstersManager.HideMonsters();

        string optional;
        switch (ActiveLevel.Id) {
            case LevelId.Jaws:
                optional = "%jaws%";
                break;
            case LevelId.Saw:
                optional = "%saw%";
                break;
            case LevelId.Explosive:
                optional = "%explosive%";
                break;
            case LevelId.Monkey:
                optional = "%monkey%";
                break;
            case LevelId.CrystalRush:
                optional = "%crystalrush%";
                break;
            case LevelId.Hard:
                optional = "%hard%";
                break;
            case LevelId.SkullCrusher:
                optional = "%skullcrusher%";
                break;
            case LevelId.Sapper:
                optional = "%sapper%";
                break;
            case LevelId.HealthMana:
                optional = "%healthmana%";
                break;
            default:
                // Levels without a special banner show the time limit when there is one, and a
                // plain start text otherwise.
                optional = ActiveLevel.Timeout > 0 ? string.Format("%youhave%{0}{1}{0}%seconds%!", Environment.NewLine, ActiveLevel.Timeout) : "%go%";
                break;
        }
        
        InterfaceManager.CreateActionScore(optional, CameraHelper.Current.ViewportToWorldPoint(new Vector2(.5f, .5f)), 2f);
    }

    public void ActivateLevel(LevelId id, bool immediately) {
        if (ActiveLevel != null)
            ActiveLevel.Active = false;

        // Single throws unless exactly one level has this id.
        ActiveLevel = Levels.Single(i => i.Id == id);
        ActiveLevel.Active = true;

        Contract.Assert(Levels.Any(), string.Empty);
    }

	/// <summary>
	/// Plays one sound chosen by the first bubble's ability, then pulls the bubbles out of the pool
	/// and pushes the remaining pool away from each of them. Disposal is staggered, and as many
	/// replacements are requested as bubbles were destroyed. Bubbles whose ability is Stone or
	/// Skull never count as remaining play, so a pool made only of them ends the game.
	/// </summary>
	public void DestroyBubbles(List<Bubble> bubbles, bool playSound, float explosionForce) {
		if (bubbles.Count == 0)
			return;

		if (playSound) {
			switch (bubbles[0].Ability) {
				case BubbleAbility.Bomb:
					AudioPlayer.PlayEffect(AudioEffect.Bomb);
					break;
				case BubbleAbility.Skull:
					AudioPlayer.PlayEffect(AudioEffect.Skull);
					break;
				case BubbleAbility.Gift:
				case BubbleAbility.Help:
					AudioPlayer.PlayEffect(AudioEffect.Gift);
					break;
				case BubbleAbility.Ruby:
				case BubbleAbility.Sapphire:
				case BubbleAbility.Emerald:
				case BubbleAbility.Time:
				case BubbleAbility.Ametist:
					AudioPlayer.PlayEffect(AudioEffect.Crystal);
					break;
				default:
					AudioPlayer.PlayEffect(explosionForce > 0 ? AudioEffect.BubbleBoom : AudioEffect.BubblePop);
					break;
			}
		}

		if (bubbles.Count >= 16 && Settings.Holyshit)
			AudioPlayer.PlayEffect(AudioEffect.Holyshit);

		// Removal comes before Boom, so the explosion force is applied only to bubbles that stay
		// in play.
		foreach (var i in bubbles)
			Pool.Remove(i);

		foreach (var i in bubbles)
			Boom(i, explosionForce);

		for (var i = 0; i < bubbles.Count; i++) {
			var bubble = bubbles[i];
			// Disposal is spread out by 25 ms per bubble. A 10-bubble group finishes vanishing
			// after 0.225 s.
			TaskScheduler.CreateTask(bubble.Dispose, i * 0.025f);
		}

		// Only the first bubble of an exploding group plays its explosion effect, and Shit bubbles
		// never do.
		if (explosionForce > 0 && bubbles[0].Type != BubbleType.Shit)
			bubbles[0].ForceExplode();

		CreateBubbles(bubbles.Count);

		if (Pool.Count == 0 || Pool.All(i => i.Ability == BubbleAbility.Stone || i.Ability == BubbleAbility.Skull))
			CompleteGame();
	}
    
    public void CleanupGame() {
        Resume();
        GameData.State = GameState.Ready;
        Pool.ForEach(i => i.Dispose());
        Pool.Clear();
    }

    /// <summary>
    /// Does nothing unless a round is running. This makes it safe to call from both the timer event
    /// and DestroyBubbles. CleanupGame switches the state to Ready, so any later call returns
    /// early.
    /// </summary>
    void CompleteGame() {
        if (State != GameState.Running)
            return;

        CleanupGame();

        // Progress advances only when the target is met on the newest unlocked level. Replaying an
        // older level never unlocks anything.
        if (GameData.Score >= ActiveLevel.TargetScore1 && ActiveLevel.Progress == Profile.Progress) {
            Profile.Progress += 1;
        }

        // Keeps the previous best before it is overwritten, so the result screen compares the
        // score with the old record.
        var highscore = 0;
        if (Profile.Highscores.ContainsKey(ActiveLevel.Id)) {
            highscore = Profile.Highscores[ActiveLevel.Id];
            
            if (GameData.Score > Profile.Highscores[ActiveLevel.Id]) {
                Profile.Highscores[ActiveLevel.Id] = GameData.Score;
                Profile.Save();
            }
        } else {
            Profile.Highscores.Add(ActiveLevel.Id, GameData.Score);
            Profile.Save();
        }

        PanelManager.SwitchDarkness(true, 0.9f);
        InterfaceManager.RefreshLevelPanel();

        // The result panel appears two seconds later, after the darkness overlay has been switched
        // on.
        TaskScheduler.CreateTask(() =>
        {
            foreach (var level in Levels.Where(level => level.Active)) {
                level.Active = false;
            }

            InterfaceManager.ShowCurrentScore(GameData.Score, highscore, ActiveLevel.Id, ActiveLevel.TargetScore1, ActiveLevel.TargetScore2, ActiveLevel.TargetScore3);
        }, 2.0f);
        
    }

    /// <summary>
    /// Fallback used when the raycast finds no bubble. It picks the nearest pooled bubble whose
    /// centre lies within 0.75 of its size from the mouse position, and prefers non-Shit bubbles
    /// whenever one is in range. Returns false and leaves hit untouched when nothing qualifies.
    /// </summary>
    static bool CrookedFingerFix(ref Transform hit) {
        if (Pool == null || Pool.Count == 0)
            return false;

        var touchPosition = CameraHelper.Current.ScreenToWorldPoint(Input.mousePosition);
        var pool = Pool.Where(i => Vector2.Distance(i.transform.position, touchPosition) < 0.75 * i.Size).ToList();

        if (pool.Count == 0)
            return false;

        if (pool.Any(i => i.Type != BubbleType.Shit)) {
            pool = pool.Where(i => i.Type != BubbleType.Shit).ToList();
        }

        pool.Sort((x, y) => Vector2.Distance(x.transform.position, touchPosition).CompareTo(Vector2.Distance(y.transform.position, touchPosition)));

        hit = pool[0].transform;
        return true;
    }

	/// <summary>
	/// Clamps every pooled bubble back inside the frame rectangle on each physics step. This is
	/// what keeps bubbles from leaving the sides or top.
	/// </summary>
	private void ReturnOuterBubbles() {
		foreach (var i in Pool) {
            var position = i.transform.position;
			if (position.x < Frame.Min.x)
			    position.x = Frame.Min.x;

		    if (position.x > Frame.Max.x)
                position.x = Frame.Max.x;

			if (position.y < Frame.Min.y)
                position.y = Frame.Min.y;

		    if (position.y > Frame.Max.y)
                position.y = Frame.Max.y;

            i.transform.position = position;
		}
	}

	/// <summary>
	/// Bubbles that fell below y = -4 are destroyed silently with no explosion. They still count
	/// toward the pool-empty check and toward replacement.
	/// </summary>
	private void DestroyFallenBubbles() {
		var trash = Pool.Where(bubble => bubble.transform.position.y < -4).ToList();
		DestroyBubbles(trash, false, 0);
	}

    /// <summary>
    /// Draws a random unused spawn point above the play area. A normal fill builds an 8 by 32 grid
    /// of 256 points at x = l + 0.5 and y = 16 to 47. Decay and Wave use every second row and
    /// column, which gives 64 points at x = l + 1. Each point gets a small random x offset.
    /// </summary>
    private Vector2 GetBubbleDropPosition() {
        if (_bubbleDropPositions.Count == 0) {
            _bubbleDropPositions = new List<Vector2>();
            var doublePool = ActiveLevel.Id == LevelId.Decay || ActiveLevel.Id == LevelId.Wave;
            var value = doublePool ? 2 : 1;
            var delta = doublePool ? 1f : .5f;
            for (var l = 0; l < 8; l += value)
                for (var k = 0; k < 32; k += value)
                    _bubbleDropPositions.Add(new Vector2(l + delta, k + 16) + new Vector2(_random.Next(-100, 100) / 1000f, 0));
        }

        var index = _random.Next(0, _bubbleDropPositions.Count);
        var bubblePosition = _bubbleDropPositions[index];
        _bubbleDropPositions.RemoveAt(index);
        return bubblePosition;
    }

    private void CreateBubbles(int number) {
        // Caps the request at the remaining budget. With BubblesInGame 100 and 95 created, asking
        // for 10 schedules only 5.
        number = Math.Min(number, ActiveLevel.BubblesInGame - GameData.BubblesCreated);
        for (var i = 0; i < number; i++)
            TaskScheduler.CreateTask(CreateBubble, 0.02f * i);
    }

    public void CreateBubble() {
        // Checked again when the task runs, because the round may have ended or the budget filled
        // after scheduling.
        if (Engine.Game.State != GameState.Running || GameData.BubblesCreated >= ActiveLevel.BubblesInGame)
            return;

        var bubbleIndex = DefineBubbleIndex();
        var bubbleType = ActiveLevel.Bubbles[bubbleIndex];
        var bubbleAbility = RandomCrystal(ActiveLevel.Abilities[bubbleIndex]);

        // Outside Decay and Wave, the last bubble of the budget is always a Gift. The one before
        // it becomes a Help bubble after three or more retries, when the score is below half of
        // the first target.
        if (ActiveLevel.Id != LevelId.Decay && ActiveLevel.Id != LevelId.Wave) {
            if (GameData.BubblesCreated + 1 == ActiveLevel.BubblesInGame) {
                bubbleType = BubbleType.Gift;
                bubbleAbility = BubbleAbility.Gift;
            } else if (GameData.BubblesCreated + 2 == ActiveLevel.BubblesInGame && InterfaceManager.Retries >= 3 && GameData.Score < ActiveLevel.TargetScore1 / 2) {
                bubbleType = BubbleType.Help;
                bubbleAbility = BubbleAbility.Help;
            }
        }

        var instantiateBubble = PrefabsHelper.InstantiateBubble(bubbleType, bubbleAbility);
        var bubble = instantiateBubble.GetComponent<Bubble>();

        // Decay and Wave bubbles are 1.4, because DecayBubbles splits them into smaller ones.
        // RandomSize levels use a random size drawn from 65 to 140 hundredths. All other levels
        // use 1.
        bubble.Size = ActiveLevel.Id == LevelId.Decay || ActiveLevel.Id == LevelId.Wave ? 1.4f : ActiveLevel.Id == LevelId.RandomSize ? _random.Next(65, 140) / 100f : 1f;
        bubble.transform.position = GetBubbleDropPosition();
        bubble.transform.parent = BubblesTransform;

		Pool.Add(bubble);
	    GameData.BubblesCreated++;
    }

    /// <summary>
    /// Tries Sapphire, Emerald, Ruby and Ametist in that order with odds of 1 in 1500, 2000, 3000
    /// and 10000, and otherwise keeps the given ability.
    /// </summary>
    private BubbleAbility RandomCrystal(BubbleAbility bubbleAbility) {
        return _random.Next(0, 1500) == 0 ? BubbleAbility.Sapphire
              : _random.Next(0, 2000) == 0 ? BubbleAbility.Emerald
              : _random.Next(0, 3000) == 0 ? BubbleAbility.Ruby
              : _random.Next(0, 10000) == 0 ? BubbleAbility.Ametist
              : bubbleAbility;
    }

	/// <summary>
	/// Treats BubbleDistribution as percentage weights. With weights {50, 30, 20} a seed of 65
	/// gives a running total that first exceeds it at 80, so it returns index 1. The weights must
	/// add up to at least 100, or a high seed reaches the throw.
	/// </summary>
	private int DefineBubbleIndex() {
        var seed = _random.Next(0, 100);
		var total = 0;
		for (var i = 0; i < ActiveLevel.BubbleDistribution.Length; i++) {
			total += ActiveLevel.BubbleDistribution[i];
			if (seed < total)
				return i;
		}
		throw new Exception();
	}

	/// <summary>
	/// Splits each burst bubble of size 0.8 or more into up to three smaller bubbles, one above and
	/// two below, each with a 75% chance. Every child is 0.25 smaller, so 1.4 gives 1.15, then 0.9,
	/// then 0.65, which no longer splits. Children go straight into the pool without counting
	/// against BubblesCreated.
	/// </summary>
	private void DecayBubbles(IEnumerable<Bubble> trash) {
		var bigTrash = trash.Where(i => i.Size >= 0.8).ToList();
		foreach (var bubble in bigTrash) {
			var points = new[] {
                new Vector2(bubble.transform.position.x, bubble.transform.position.y + 0.5f),
                new Vector2(bubble.transform.position.x - 0.5f, bubble.transform.position.y - 0.25f),
				new Vector2(bubble.transform.position.x + 0.5f, bubble.transform.position.y - 0.25f)
			};
			foreach (var point in points) {
				if (_random.Next(0, 100) < 75) {
					var size = bubble.Size - 0.25f;
					// A child has a 70% chance to keep the parent's type and otherwise gets a
					// random type of this level.
					var type = _random.Next(0, 100) < 70 ? bubble.Type : ActiveLevel.Bubbles[_random.Next(0, ActiveLevel.Bubbles.Length)];
					// A Shit child is allowed only when the parent carries an ability, which the
					// child then inherits.
					if (type == BubbleType.Shit && bubble.Ability == BubbleAbility.None)
						type = bubble.Type;

					var instantiateBubble = type == BubbleType.Shit ? PrefabsHelper.InstantiateBubble(BubbleType.Shit, bubble.Ability) : PrefabsHelper.InstantiateBubble(type, RandomCrystal(BubbleAbility.None));
					var cloneBubble = instantiateBubble.GetComponent<Bubble>();
					cloneBubble.Size = size;
					cloneBubble.transform.position = point;
					cloneBubble.transform.parent = BubblesTransform;
					Pool.Add(cloneBubble);
				}
			}
		}
	}

    private void HandleInput() {   
        if (Input.GetKeyUp(KeyCode.T))
            throw new ApplicationException("Test exception =)");

		if (GameData.State != GameState.Running)
			return;

		// Every touch that began this frame counts as a tap. The mouse is read only when there are
		// no touches.
		if (Input.touchCount > 0) {
			for (var i = 0; i < Input.touchCount; i++) {
				var touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
					TouchMade(touch.position); }
		} else if (Input.GetMouseButtonDown(0))
      TouchMade(Input.mousePosition); 
    }

	private void TouchMade(Vector3 position) {
		var hit = RaycastHelper.GetHitTransform(position);

        // Falls back to the proximity search only when the raycast found nothing or hit a
        // non-bubble.
        if ((hit == null || hit.GetComponent<Bubble>() == null) && !CrookedFingerFix(ref hit)) {
            return;
        }

        var bubble = hit.GetComponent<Bubble>();

	    // The Contains check rejects bubbles that were already burst but not yet disposed. Stones
	    // cannot be tapped.
	    if (bubble == null || !Pool.Contains(bubble) || bubble.Ability == BubbleAbility.Stone)
	        return;

	    var burstPool = GetBurstPool(bubble);

	    var actionScoreData = GetActionScoreData(burstPool);
	    // A lone plain bubble returns an empty result, so the score stays unchanged, but it is
	    // still destroyed below.
	    if (actionScoreData.Score != 0 || actionScoreData.Text != null) {
	        // The score is clamped at zero, so skull penalties cannot make it negative.
	        GameData.Score = Math.Max(GameData.Score + actionScoreData.Score, 0);
	        InterfaceManager.CreateActionScore(actionScoreData.Text, hit.transform.position, 1.2f);
            InterfaceManager.UpdateScore();
            InterfaceManager.UpdateTargetScore();
	    }

	    DestroyBubbles(burstPool, true, actionScoreData.Explosion);

        // Splitting happens only if the burst did not just end the round.
        if (State == GameState.Running && (ActiveLevel.Id == LevelId.Decay || ActiveLevel.Id == LevelId.Wave))
            DecayBubbles(burstPool);
    }

	/// <summary>
	/// The push strength is (force + 1) times a random factor drawn from 100 to 140, divided by
	/// each bubble's distance to the burst point, over a radius of 2.5.
	/// </summary>
	private static void Boom(Component bubble, float force) {
        var explosion = (force + 1) * new CryptoRandom().Next(100, 140);
        Pool.ForEach(i => i.rigidbody.AddExplosionForce(explosion / Vector2.Distance(i.transform.position, bubble.transform.position), bubble.transform.position, 2.5f));
    }

    /// <summary>
    /// Breadth-first flood fill that moves the tapped bubble and every connected same-type bubble
    /// from Pool into the returned list. Two bubbles touch when their centres are closer than half
    /// their summed sizes plus 0.25, which is 1.25 for two size-1 bubbles. Emerald, Ruby and
    /// Sapphire bubbles always burst alone.
    /// </summary>
    private static List<Bubble> GetBurstPool(Bubble bubble) {
        var burstPool = new List<Bubble> { bubble };
        Pool.Remove(bubble);

        if (bubble.Ability == BubbleAbility.Emerald || bubble.Ability == BubbleAbility.Ruby || bubble.Ability == BubbleAbility.Sapphire)
            return burstPool;

        var index = 0;
        while (true) {
            var collection = new List<Bubble>();
            for (var j = 0; j < Pool.Count; j++) {
                var b = burstPool[index];
                var other = Pool[j];
                if (b.Type == other.Type && Vector2.Distance(b.transform.position, other.transform.position) < (other.Size + b.Size) / 2f + .25f)
                    collection.Add(other);
            }

            // Matches are collected first and removed after the scan, so the loop over Pool is not
            // disturbed while it runs.
            if (collection.Any())
                foreach (var i in collection) {
                    burstPool.Add(i);
                    Pool.Remove(i);
                }

            // Stops once every bubble added to the burst list has had its own neighbours scanned.
            if (index == burstPool.Count - 1)
                break;
            index++;
        }
        return burstPool;
    }

    /// <summary>
    /// Turns a burst group into score, popup text and explosion force, based on the first bubble.
    /// The group must be non-empty and must not start with a Stone. Some levels add side effects
    /// here, such as health or mana gains, ending the timer or adding time.
    /// </summary>
    public ActionScoreData GetActionScoreData(IList<Bubble> burstPool) {
        if (burstPool[0].Ability == BubbleAbility.Bomb) {
            // A bomb earns 10 for each skull caught in its group and nothing otherwise.
            var skulls = 10 * burstPool.Count(i => i.Ability == BubbleAbility.Skull);
            var text = skulls == 0 ? "[ff0000]%boom%[-]" : string.Format("[00ff00]%boom%\r\n+{0}![-]", skulls);
            return new ActionScoreData {
                Score = skulls,
                Text = text,
                Explosion = 40f
            };
        }

        switch (ActiveLevel.Id) {
            case LevelId.HealthMana:
                // Health or mana rises by the group score, and scoring then carries on as usual
                // below.
                var healthMana = Finder.FindObjectOfType<HealthMana>();
                switch (burstPool[0].Type)
                {
                    case BubbleType.Strawberry:
                        healthMana.Health += CalcScore(burstPool.Count);
                        break;
                    case BubbleType.Blueberry:
                        healthMana.Mana +=  CalcScore(burstPool.Count);
                        break;
                }
                break;
            case LevelId.Sapper:
                if (burstPool[0].Ability == BubbleAbility.Skull)
                    TaskScheduler.CreateTask(Finder.FindObjectOfType<Timer>().ForceTimeLeftEvent, 0);
                break;
        }

        switch (burstPool[0].Ability) {
            case BubbleAbility.Stone:
                throw new Exception();
            case BubbleAbility.Bomb:
                return new ActionScoreData {
                    Text = "[ff0000]%boom%[-]",
                    Explosion = 40f
                };
            case BubbleAbility.Skull: {
                    var skulls = -20 * burstPool.Count(i => i.Ability == BubbleAbility.Skull);
                    var text = string.Format("[ff0000]%oops%\r\n{0}[-]", skulls);
                    return new ActionScoreData {
                        Score = skulls,
                        Text = text,
                        Explosion = 20f
                    };
                }
            case BubbleAbility.Ruby:
            case BubbleAbility.Sapphire:
            case BubbleAbility.Emerald:
            case BubbleAbility.Ametist: {
                    // Each crystal in the group adds its own value: Sapphire 25, Emerald 50, Ruby
                    // 75 and Ametist 100.
                    var score = 25 * burstPool.Count(i => i.Ability == BubbleAbility.Sapphire);
                    score += 50 * burstPool.Count(i => i.Ability == BubbleAbility.Emerald);
                    score += 75 * burstPool.Count(i => i.Ability == BubbleAbility.Ruby);
                    score += 100 * burstPool.Count(i => i.Ability == BubbleAbility.Ametist);
                    return new ActionScoreData {
                        Score = score,
                        Text = string.Format("[00ff00]%{0}%!\r\n+{1}![-]", burstPool[0].Ability.ToString().ToLower(), score)
                    };
                }
            case BubbleAbility.Gift: {
                    var score = 20 + _random.Next(0, 11) * 5;
                    var text = string.Format("[00ff00]%gift%{0}+{1}![-]", Environment.NewLine, score);
                    return new ActionScoreData {
                            Score = score,
                            Text = text
                    };
                }
            case BubbleAbility.Help: {
                var score = 100;
                var text = string.Format("[00ff00]%help%{0}+{1}![-]", Environment.NewLine, score);
                return new ActionScoreData {
                        Score = score,
                        Text = text
                    };
            }
			default:
                
                if (burstPool.Count == 1)
                    return new ActionScoreData();

                // On the Explosive level a large enough plain group may blow up instead of
                // scoring.
                if (ActiveLevel.Id == LevelId.Explosive && RandomExplosion(burstPool)) {
                    return new ActionScoreData {
                        Text = "[ff0000]%boom%[-]",
                        Explosion = 20f
                    };
                }

                var multiplied = CalcScore(burstPool.Count);
                // The bonus is the part above one point per bubble. A group of 10 scores 20, so
                // the bonus is 10.
                var bonus = multiplied - burstPool.Count;

                // On Monkey, groups matching the lit colour get a doubled bonus. A group of 10
                // goes from 20 to 40.
                if (ActiveLevel.Id == LevelId.Monkey && LightSwitch.BubbleType == burstPool[0].Type) {
			        bonus *= 2;
					multiplied += bonus;
				}

                // Jaws Time groups turn their bonus into extra seconds and give no points.
                if (ActiveLevel.Id == LevelId.Jaws && burstPool[0].Ability == BubbleAbility.Time) {
                    Timer.AddTimeBonus(bonus);

			        if (bonus > 0)
			            ((Jaws)ActiveLevel).MoveTeeth();

					return bonus > 0 ? new ActionScoreData {Text = string.Format("[ffffff]+{0}{1}%seconds%[-]", bonus, Environment.NewLine) } : new ActionScoreData();
				}

                var groupText = string.Format("[ffffff]{0}[-]", burstPool.Count);
				if (bonus > 0)
                    groupText += string.Format("[00ff00]+{0}[-]", bonus);

			    return new ActionScoreData {
			        Score = multiplied,
			        Text = groupText
			    };
        }
	}

    /// <summary>
    /// Groups of five or more may explode. The chance in percent is the type's base rate times the
    /// group size divided by 10. Five strawberries give 90 × 5 / 10 = 45%, and any group of 12 or
    /// more strawberries always explodes.
    /// </summary>
    public bool RandomExplosion(IList<Bubble> burstPool) {
        if (burstPool.Count <= 4)
            return false;

        float chance;
        switch (burstPool[0].Type) {
            case BubbleType.Strawberry:
                chance = 90;
                break;
            case BubbleType.Lemon:
            case BubbleType.Orange:
                chance = 75;
                break;
            case BubbleType.Grape:
                chance = 55;
                break;
            case BubbleType.Blueberry:
                chance = 30;
                break;
            default:
                chance = 0;
                break;
        }

        var seed = _random.Next(0, 100);
        return seed < chance * burstPool.Count / 10f;
    }

    /// <summary>
    /// Single bubbles score 0, groups of 2 or 3 score their size, and larger groups score
    /// size^1.32, truncated. A group of 4 scores 6 and a group of 10 scores 20. Above 32, one extra
    /// point is added for each bubble past 32.
    /// </summary>
    private static int CalcScore(int count) {
	    if (count <= 1)
	        return 0;

	    if (count <= 3)
	        return count;

	    return count <= 32 ? (int) Mathf.Pow(count, 1.32f) : (int) Mathf.Pow(count, 1.32f) + (count - 32);
	}
}
