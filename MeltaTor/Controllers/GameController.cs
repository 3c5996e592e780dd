/*
 * Runs a seeded color-lines puzzle on Model.Board. A tap selects a ball, and a path search moves
 * it to an empty tile. Runs of at least Model.Align equal balls are cleared and scored, and after
 * a move that clears no line, or when nothing is left alive, new balls are dropped in colors taken
 * from Model.Next. Each tile's Proc field holds a numbered animation state that repeated Step
 * calls advance one tick at a time, finishing moves, spawns and removals as they go. RegisterClick
 * and ApplyTool change the board, then Step, RemoveLines and DoAdding carry the change through,
 * drawing all game randomness from rndGame so a seed plus a counter position reproduces a game.
 * Single-step undo, level and tool bookkeeping, and challenge, ad and score reporting through
 * BLService and a local SQLite store wrap around that loop.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MonoCross.Navigation;
using System.Threading;

namespace MeltaTor.Controllers
{
    /// <summary>
    /// Every method reads and writes Model, the GameState held through the MXController base.
    /// </summary>
    public class GameController : MXController<GameState>
    {
    
        /// <summary>
        /// Tile.Proc codes 101 to 116 loop a bounce on the selected ball; Step wraps 116 back to
        /// 101, so the ball keeps bouncing until something else changes Proc.
        /// </summary>
        public const int proc_bounce_start = 101;
        public const int proc_bounce_end = 116;
 
        /// <summary>
        /// Codes 201 to 205 grow a ball into a tile; on reaching 205 Step sets Proc to 0 and calls
        /// RemoveLines for that tile.
        /// </summary>
        public const int proc_create_start = 201;
        public const int proc_create_end = 205;
        
        /// <summary>
        /// Codes 301 to 305 shrink a ball away, and at 305 Step zeroes both Proc and Ball.
        /// RemoveLines treats 302 and above as outside any run, so a ball just marked 301 still
        /// counts in a line.
        /// </summary>
        public const int proc_destruct_start = 301;
        public const int proc_destruct_end =305;
        
        /// <summary>
        /// Trail arrows that MakeTracks leaves on empty tiles; Count holds the ticks left before
        /// Step clears them.
        /// </summary>
        public const int proc_track_up = 421;
        public const int proc_track_right = 422;
        public const int proc_track_down = 423;
        public const int proc_track_left = 424;
        
        /// <summary>
        /// Shake on an empty tile that could not be reached; Step plays the cannot_move sound on
        /// its first code.
        /// </summary>
        public const int proc_cannot_start = 501;
        public const int proc_cannot_end = 505;

        /// <summary>
        /// Pending spawn of color n, for n from 1 to 7: after Count ticks Step turns the tile into
        /// a ball with Ball = n and starts the 201 animation. DoAdding picks the code as
        /// proc_color1 plus a Next entry.
        /// </summary>
        public const int proc_color1 = 601;
        public const int proc_color2 = 602;
        public const int proc_color3 = 603;
        public const int proc_color4 = 604;
        public const int proc_color5 = 605;
        public const int proc_color6 = 606;
        public const int proc_color7 = 607;
        
        /// <summary>
        /// Move counts at which Step raises the level to 1, 2, 3 and 4. LEVEL0_MOVES is also reused
        /// as the number of Step calls per Elapsed unit and as the time window in
        /// CalculateExtraPoints.
        /// </summary>
        public const int LEVEL0_MOVES = 25;
        public const int LEVEL1_MOVES = 40;
        public const int LEVEL2_MOVES = 50;
        public const int LEVEL3_MOVES = 100;
            
        /// <summary>
        /// Tick ranges drawn with rndUI.NextDouble, which is below 1: gaps between blinks run from
        /// 300 to 599 ticks, the resting pose 1 is held 600 to 1199 ticks, and poses 2 and 3 are
        /// held 55 to 109 ticks.
        /// </summary>
        public const int BLINK_MIN = 300;
        public const int BLINK_FLOAT = 300;
        public const int POSE_MIN = 600;
        public const int POSE_FLOAT = 600;
        public const int POSE_KEEP = 55;
        
        /// <summary>
        /// Accumulator levels a tool is granted past, and how many uses of each tool a player with
        /// no BLService.login may reach before grants stop; see CalculateToolsAvailable.
        /// </summary>
        public const int TOOL1_ACCUMULATE = 80;
        public const int TOOL2_ACCUMULATE = 43;
        public const int TOOL1_GUEST_ALLOWED = 2;
        public const int TOOL2_GUEST_ALLOWED = 4;
        
        /// <summary>
        /// The capitalised names are aliases with the same values as the lowercase members, so
        /// Spray and Can are one value.
        /// </summary>
        public enum DragModeEnum { none, bomb, can, None = none, Bomb = bomb, Can = can, Spray = can };
        /// <summary>
        /// Each capitalised alias equals one of the first eight members, so both names reach the
        /// same SoundPlayer case; StartBomb equals BombExplosion and SpaySound equals WipeRainbow.
        /// </summary>
        public enum GameSoundEnum { bounce, cannot_move, adding, dissapear, tracks, bomb, brush , gameover,
            Click = bounce, Incorrect = cannot_move, GlowAppear = adding, GlowDisappear = dissapear, GlowTrack = tracks, BombExplosion = bomb, WipeRainbow = brush, Victory = gameover, StartBomb = bomb, SpaySound = brush }
        /// <summary>
        /// Assigned from outside; while it is null, StartSound does nothing.
        /// </summary>
        public delegate void SoundPlayerDelegate(GameSoundEnum sound);
        
        /// <summary>
        /// Flags that this class only ever sets to true; RequestUIExtraScore goes with ExtraScore,
        /// and the tool flags are raised in CalculateToolsAvailable.
        /// </summary>
        public bool RequestUIExtraScore = false;
        public bool RequestUILevelUpdate = false;
        public bool RequestUITool1Added = false;
        public bool RequestUITool2Added = false;
        
        /// <summary>
        /// While true, each successful move also increments Model.MovesWithAds.
        /// </summary>
        public bool AdsStatus=false;
        
        
        /// <summary>
        /// Anim false makes Step jump create, destruct and cannot animations straight to their last
        /// code. ShTrack false stops CalcTrack from drawing a trail and playing its sound. InvNext
        /// is raised whenever Model.Next is redrawn in RemoveLines.
        /// </summary>
        public bool Anim = true;
        public bool ShTrack = true;
        public bool InvNext = true;
        /// <summary>
        /// Tile of the selected ball. AX below 0 means nothing is selected, and only AX is reset on
        /// deselect, so AY can hold a stale value.
        /// </summary>
        public int AX = -1;
        public int AY = -1;
        /// <summary>
        /// Copied from AX and AY in PushGameState and put back by UndoLast, so after an undo the
        /// ball that moved is selected again.
        /// </summary>
        public int lastAX = -1; //for Undo only
        public int lastAY = -1;
        public bool RequestUIScoreUpdate = true;
        public bool RequestUIMovesUpdate = true;
        /// <summary>
        /// DisplayName of the top row read from T_ChallengeInvite in RefreshChallengeData.
        /// </summary>
        public string ChallengeLeaderName="";
        
        public SoundPlayerDelegate SoundPlayer;
        public DragModeEnum DragMode = DragModeEnum.none;

        /// <summary>
        /// Spawn tiles and next colors come only from this seeded generator, while blinks and poses
        /// use rndUI, so cosmetic ticks never shift the sequence that Model.RndPos records. The
        /// 1000 seed is replaced in Rebuild, StartState and StartNew.
        /// </summary>
        private RepeatableRandom rndGame = new RepeatableRandom(1000);
        private Random rndUI = new Random();
        /// <summary>
        /// subticks counts Step calls toward the next Elapsed increment; instep makes a Step that
        /// begins while another is still inside the board loop return early.
        /// </summary>
        private int subticks = 0;
        private bool instep = false;
        
        /// <summary>
        /// Multiplies every score award in RemoveLines; nothing in this class changes it from 1.
        /// </summary>
        private int ScoreFactor = 1;
        /// <summary>
        /// Limits the game-over sound to one play; UndoLast clears it again.
        /// </summary>
        public bool GameOverProcessed = false;
        
        /// <summary>
        /// Held true during RegisterClick so that Step skips its board loop and a second click is
        /// ignored; UndoLast and StartNew force it back to false.
        /// </summary>
        private bool inclick = false;
        
        /// <summary>
        /// The last bonus added by CalculateExtraPoints, kept for display together with
        /// RequestUIExtraScore.
        /// </summary>
        public int ExtraScore = 0;
        
        /// <summary>
        /// Elapsed value at the previous bonus checkpoint; -100 after StartNew. LastGameState is
        /// the serialized Model taken by PushGameState, and an empty string means there is nothing
        /// to undo.
        /// </summary>
        public int LastExtraElapsed = -100;
        public string LastGameState = "";

        public GameController()
        {
       
        }

        /// <summary>
        /// Reads challengeID from the navigation parameters; the dictionary indexer and int.Parse
        /// throw if it is missing or not a number. A positive id marks a challenge game of GameType
        /// 1 whose seed Rebuild then fetches; otherwise the new model keeps its GameState defaults.
        /// </summary>
        public override string Load(Dictionary<string, string> parameters)
        {
            int challengeID = int.Parse(parameters["challengeID"]);
            Model = new GameState();
            if (challengeID>0)
            {
                Model.ChallengeID=challengeID;
                Model.GameType=1;
            }
            Rebuild();
            return "";
        }
        
        /// <summary>
        /// The order matters: RefreshChallengeData may overwrite Model.GameSeed, and only
        /// afterwards is rndGame reseeded from it.
        /// </summary>
        public void Rebuild()
        {
            RefreshChallengeData();
            rndGame = new RepeatableRandom(Model.GameSeed);
        }
        
        /// <summary>
        /// Does nothing when ChallengeID is 0. Otherwise it asks BLService to load the challenge
        /// and then reads it back from local SQLite tables.
        /// </summary>
        public void RefreshChallengeData()
        {
            if (Model.ChallengeID > 0)
            {
                BLService.LoadChallenge(Model.ChallengeID,false);
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    // Only the first row is read, with no filter on the ID; column 10 is Seed.
                    // When no row comes back, GameSeed keeps its value.
                    using (SqliteDataReader r = DbHelper.ExecSQL(conn,"select  ID,GameID,AccountID,DisplayName,PhotoLink,EndTime,TopScore,ChallengeScore,ChallengeMoves,Participants,Seed from T_ChallengeDetail"))
                    {
                        if (r.Read())
                        {
                            Model.GameSeed = r.GetInt32(10);
                        }
                    }

                    // Sorted by TopScore from highest down, so the first row gives the leader's
                    // DisplayName in column 3 and TopScore in column 5.
                    using (SqliteDataReader r = DbHelper.ExecSQL(conn,"select  ID,AccountID,Email,DisplayName,PhotoLink,TopScore,Tries from T_ChallengeInvite order by TopScore desc"))
                    {
                        if (r.Read())
                        {
                            ChallengeLeaderName=r.GetString(3);
                            Model.ChallengeTopScore=r.GetInt32(5);
                        }
                    }

                    conn.Close();
                }
            }
        }
                
        /// <summary>
        /// The null check lets the controller run with no audio attached.
        /// </summary>
        public void StartSound(GameSoundEnum soundCode)
        {
            if(SoundPlayer!=null)
            SoundPlayer(soundCode);
        }
 
        #region do one game tick
        
        /// <summary>
        /// Advances one animation tick for the whole board, then applies the game-over and level
        /// rules. Elapsed gains one unit per 25 calls, only while the game is not over, and this
        /// timer runs even when inclick or instep makes the rest of the call return early. Tiles
        /// are visited with x outer and y inner, so a tile that RemoveLines changes earlier in the
        /// pass is already in its new state when the loop reaches it.
        /// </summary>
        public void Step()
        {
            // GameOver plays its sound only the first time, so calling it on every tick of a
            // finished game adds nothing more.
            if(Model.GameOver)
            GameOver();
            
            if (!Model.GameOver)
            {
                subticks++;
                if (subticks == LEVEL0_MOVES)
                {
                    Model.Elapsed++;
                    subticks = 0;
                }
            }
            if (inclick)
            return;
            if (instep)
            return;
                
            instep = true;
            int x, y;
            // total counts tiles that hold a ball not being removed; when it equals the full board
            // size the game ends. For example, on a 9 by 9 board, 81 such tiles end it.
            int total = 0;
            for (x = 0; x < Model.BXSize; x++)
            {
                for (y = 0; y < Model.BYSize; y++)
                {
                    if (Model.Board [x, y].Ball > 0)
                    {
                        if ((Model.Board [x, y].Proc < proc_destruct_start) || (Model.Board [x, y].Proc > proc_destruct_end))
                            total++;
                    }

                    // Blink counts down. A new two-tick blink starts only on a resting ball whose
                    // gap and current blink are both over, with a 50 percent chance per tick. The
                    // gap is then 300 to 599 ticks, and the decrement just below already takes one
                    // tick off it.
                    if (Model.Board [x, y].Blink > 0)
                        Model.Board [x, y].Blink--;
                    if ((Model.Board [x, y].Ball > 0) && (Model.Board [x, y].BlinkFreeTcks == 0) && (Model.Board [x, y].Blink == 0) && (Model.Board [x, y].Proc == 0) && (rndUI.NextDouble() > 0.5))
                    {
                        Model.Board [x, y].Blink = 2;
                        Model.Board [x, y].BlinkFreeTcks = (int)(BLINK_FLOAT * rndUI.NextDouble() + BLINK_MIN);
                    }
                    if (Model.Board [x, y].BlinkFreeTcks > 0)
                        Model.Board [x, y].BlinkFreeTcks--;


                    // When a pose's hold runs out, any pose above 1 returns to pose 1 for 600 to
                    // 1199 ticks. A ball in pose 1 instead has a 50 percent chance per tick to
                    // switch: to pose 2 when the second draw is above 0.75, otherwise to pose 3,
                    // held 55 to 109 ticks.
                    if ((Model.Board [x, y].Ball > 0) && (Model.Board [x, y].PoseFixedTcks == 0))
                    {
                        if (Model.Board [x, y].Pose > 1)
                        {
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else if (rndUI.NextDouble() > 0.5)
                        {
                            Model.Board [x, y].Pose = (rndUI.NextDouble() > 0.75) ? 2 : 3;
                            Model.Board [x, y].PoseFixedTcks = (int)(rndUI.NextDouble() * POSE_KEEP + POSE_KEEP);
                        }
                    }
                    if (Model.Board [x, y].PoseFixedTcks > 0)
                        Model.Board [x, y].PoseFixedTcks--;
                    
                    // The bounce loops. Code 101 plays the click sound, each tick adds one, and
                    // stepping past 116 wraps back to 101, so the selected ball bounces until
                    // RegisterClick or StopBouncing changes Proc.
                    if ((Model.Board [x, y].Proc >= proc_bounce_start) && (Model.Board [x, y].Proc <= proc_bounce_end))
                    {
                        if (Model.Board [x, y].Proc == proc_bounce_start)
                            StartSound(GameSoundEnum.bounce);
                        Model.Board [x, y].Proc++;
                        Inval(x, y);
                        if (Model.Board [x, y].Proc > proc_bounce_end)
                            Model.Board [x, y].Proc = proc_bounce_start;
                    }
                    // With Anim on, the tile goes through 201, 202, 203, 204 and 205 over four
                    // ticks; with Anim off it jumps to 205 at once. At 205 the ball comes to rest
                    // in pose 1 and RemoveLines checks the lines through it, which is also where
                    // the batch of new balls after a move is decided.
                    if ((Model.Board [x, y].Proc >= proc_create_start) && (Model.Board [x, y].Proc <= proc_create_end))
                    {
                        Inval(x, y);
                        if (!Anim && Model.Board [x, y].Proc != proc_create_end)
                            Model.Board [x, y].Proc = proc_create_end;
                        else
                            Model.Board [x, y].Proc++;
                        if (Model.Board [x, y].Proc >= proc_create_end)
                        {
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                            Model.Board [x, y].Proc = 0;
                            // RemoveLines may mark this very tile 301, and the destruct block just
                            // below then advances it in this same tick.
                            RemoveLines(x, y);
                        }
                    }
                    // Ends with Ball set to 0, which frees the tile; until then DoAdding already
                    // counts the tile as free.
                    if ((Model.Board [x, y].Proc >= proc_destruct_start) && (Model.Board [x, y].Proc <= proc_destruct_end))
                    {
                        Inval(x, y);
                        if (!Anim && Model.Board [x, y].Proc != proc_destruct_end)
                            Model.Board [x, y].Proc = proc_destruct_end;
                        else
                            Model.Board [x, y].Proc++;
                        if (Model.Board [x, y].Proc >= proc_destruct_end)
                        {
                            Model.Board [x, y].Proc = 0;
                            Model.Board [x, y].Ball = 0;
                        }
                    }

                    // Runs on an empty tile after a failed move and only returns Proc to 0 at the
                    // end; Ball is left untouched.
                    if ((Model.Board [x, y].Proc >= proc_cannot_start) && (Model.Board [x, y].Proc <= proc_cannot_end))
                    {
                        Inval(x, y);
                        if (Model.Board [x, y].Proc == proc_cannot_start)
                            StartSound(GameSoundEnum.cannot_move);

                        if (!Anim && Model.Board [x, y].Proc != proc_cannot_end)
                            Model.Board [x, y].Proc = proc_cannot_end;
                        else
                            Model.Board [x, y].Proc++;
                        if (Model.Board [x, y].Proc >= proc_cannot_end)
                            Model.Board [x, y].Proc = 0;
                    }

                    // Trail tiles count Count down by one per tick and clear Proc when it reaches
                    // 0. The seven color cases wait the same way, then place a ball of that color
                    // and start its 201 animation, which the create block advances from the next
                    // tick on. DoAdding sets Count to 1, so such a tile reaches 0 on the first
                    // tick and gets its ball on the second.
                    switch (Model.Board [x, y].Proc)
                    {
                    case proc_track_up:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = 0;
                        } else
                            Model.Board [x, y].Count--;
                        Inval(x, y);
                        break;
                    case proc_track_right:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = 0;
                        } else
                            Model.Board [x, y].Count--;
                        Inval(x, y);
                        break;
                    case proc_track_down:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = 0;
                        } else
                            Model.Board [x, y].Count--;
                        Inval(x, y);
                        break;
                    case proc_track_left:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = 0;
                        } else
                            Model.Board [x, y].Count--;
                        Inval(x, y);
                        break;
                    case proc_color1:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 1;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color2:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 2;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color3:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 3;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color4:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 4;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color5:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 5;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color6:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 6;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    case proc_color7:
                        if (Model.Board [x, y].Count == 0)
                        {
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Ball = 7;
                            Inval(x, y);
                            Model.Board [x, y].Pose = 1;
                            Model.Board [x, y].PoseFixedTcks = (int)(POSE_FLOAT * rndUI.NextDouble() + POSE_MIN);
                        } else
                            Model.Board [x, y].Count--;
                        break;
                    }
                }
            }
            
            if (total == Model.BXSize * Model.BYSize)
                Model.GameOver = true;
            
            // Levels only go up here. At 45 moves, for example, the second branch applies and
            // raises a level 0 or 1 game to 2, while a game already at 3 stays there. SetLevel
            // gets noUIUpdate false, so a real change raises RequestUILevelUpdate.
            if ((Model.Moves >= LEVEL0_MOVES) && (Model.Moves < LEVEL1_MOVES))
            {
                if (Model.Level == 0)
                    SetLevel(1, false);
            } else if ((Model.Moves >= LEVEL1_MOVES) && (Model.Moves < LEVEL2_MOVES))
            {
                if (Model.Level < 2)
                    SetLevel(2, false);
            } else if ((Model.Moves >= LEVEL2_MOVES) && (Model.Moves < LEVEL3_MOVES))
            {
                if (Model.Level < 3)
                    SetLevel(3, false);
            } else if (Model.Moves >= LEVEL3_MOVES)
            {
                if (Model.Level < 4)
                    SetLevel(4, false);
            }
            
            // Cleared only on this path; the early returns above leave it as it was.
            instep = false;
        }
        #endregion

        #region game interface
        /// <summary>
        /// Builds a lookup key for the tile's picture. It returns null for a resting empty tile;
        /// the ball and Proc joined by an underscore while a ball animates, for example 3_203; the
        /// ball, _n_ and Pose for a resting ball, for example 3_n_2; and the bare Proc for an empty
        /// tile that shows a trail, a shake or a pending spawn, for example 421.
        /// </summary>
        public string GetBitmapKey(int x, int y)
        {
            if ((Model.Board [x, y].Ball == 0) && (Model.Board [x, y].Proc == 0))
                return null;
            if (Model.Board [x, y].Ball > 0)
            {
                if (Model.Board [x, y].Proc > 0)
                {
                    string sball = (Model.Board [x, y].Ball).ToString() + "_" + (Model.Board [x, y].Proc).ToString();
                    return sball;
                } else
                {
                    string sball = (Model.Board [x, y].Ball).ToString() + "_n_" + (Model.Board [x, y].Pose).ToString();
                    return sball;
                }
            } else if (Model.Board [x, y].Proc > 0)
            {
                return (Model.Board [x, y].Proc).ToString();
            }
            
            return null;
        }

        /// <summary>
        /// Only sets Inv; nothing in this class clears it.
        /// </summary>
        public void Inval(int x, int y)
        {
            Model.Board [x, y].Inv = true;
        }
        #endregion
                
        public void GameOver()
        {
            if(!GameOverProcessed)
               StartSound(GameSoundEnum.gameover);
               
            GameOverProcessed = true;
        }
        
        #region game logic

        /// <summary>
        /// Recursive flood fill that labels every empty tile it reaches with its step distance from
        /// the start plus one. A neighbour gets lev + 1 when it is unlabelled (0) or holds a larger
        /// label, and each relabelled neighbour is then expanded, so labels keep dropping until
        /// they match the shortest distance. Balls hold -1, which passes neither test, so they
        /// block the fill. lev is incremented before and decremented after the recursive calls, so
        /// callers see it unchanged. For example, a tile two steps from the start, which is
        /// labelled 1, ends with 3.
        /// </summary>
        private void FillNeighbourgs(ref int lev, int x, int y)
        {
            int r1 = 0;
            int r2 = 0;
            int r3 = 0;
            int r4 = 0;

            if (x > 0)
            {
                if ((Model.Board [x - 1, y].Track == 0) || (Model.Board [x - 1, y].Track > lev + 1))
                {
                    Model.Board [x - 1, y].Track = lev + 1;
                    r1++;
                }
            }
            if (y > 0)
            {
                if ((Model.Board [x, y - 1].Track == 0) || (Model.Board [x, y - 1].Track > lev + 1))
                {
                    Model.Board [x, y - 1].Track = lev + 1;
                    r2++;
                }
            }
            if (x < Model.BXSize - 1)
            {
                if ((Model.Board [x + 1, y].Track == 0) || (Model.Board [x + 1, y].Track > lev + 1))
                {
                    Model.Board [x + 1, y].Track = lev + 1;
                    r3++;
                }
            }
            if (y < Model.BYSize - 1)
            {
                if ((Model.Board [x, y + 1].Track == 0) || (Model.Board [x, y + 1].Track > lev + 1))
                {
                    Model.Board [x, y + 1].Track = lev + 1;
                    r4++;
                }
            }
            
            lev++;
            if (r1 > 0)
                FillNeighbourgs(ref lev, x - 1, y);
            if (r2 > 0)
                FillNeighbourgs(ref lev, x, y - 1);
            if (r3 > 0)
                FillNeighbourgs(ref lev, x + 1, y);
            if (r4 > 0)
                FillNeighbourgs(ref lev, x, y + 1);
            lev--;
        }

        /// <summary>
        /// Returns the smallest positive label among the four neighbours of the target, or 0 when
        /// none is labelled, meaning the fill never got next to it. The target's own label is not
        /// read. For example, a target beside the start sees the start's 1 and returns 1.
        /// </summary>
        private int IsReached(int x, int y)
        {
            int min = 300;
            if ((x > 0) && (Model.Board [x - 1, y].Track > 0))
                min = Model.Board [x - 1, y].Track;
            if ((y > 0) && (Model.Board [x, y - 1].Track > 0) && (min > Model.Board [x, y - 1].Track))
                min = Model.Board [x, y - 1].Track;
            if ((x < Model.BXSize - 1) && (Model.Board [x + 1, y].Track > 0) && (min > Model.Board [x + 1, y].Track))
                min = Model.Board [x + 1, y].Track;
            if ((y < Model.BYSize - 1) && (Model.Board [x, y + 1].Track > 0) && (min > Model.Board [x, y + 1].Track))
                min = Model.Board [x, y + 1].Track;
            if (min == 300)
                min = 0;
            return min;
        }

        /// <summary>
        /// Among the neighbours labelled nr, picks the one with the lowest score built from squared
        /// offsets toward (x2, y2), and returns 1 for up, 2 right, 3 down or 4 left. Directions
        /// that do not qualify keep the 1000 marker, and strict comparisons give ties to the
        /// earlier direction in that order. A minimum still at 1000 returns 0.
        /// </summary>
        private int GetDirection(int nr, int x, int y, int x2, int y2)
        {
            int dirUp = (1000);
            int dirRight = (1000);
            int dirDown = (1000);
            int dirLeft = (1000);
            if ((y > 0) && (Model.Board [x, y - 1].Track == nr))
                dirUp = ((y2 - y - 1) * (y2 - y - 1) + (x2 - x) * (x2 - x));
            
            if ((x < Model.BXSize - 1) && (Model.Board [x + 1, y].Track == nr))
                dirRight = ((y2 - y) * (y2 - y) + (x2 - x + 1) * (x2 - x + 1));
            if ((y < Model.BYSize - 1) && (Model.Board [x, y + 1].Track == nr))
                dirDown = ((y2 - y + 1) * (y2 - y + 1) + (x2 - x) * (x2 - x));
            
            if ((x > 0) && (Model.Board [x - 1, y].Track == nr))
                dirLeft = ((y2 - y) * (y2 - y) + (x2 - x + 1) * (x2 - x + 1));
            
            int mindir = 1;
            int min = dirUp;
            if (dirRight < min)
            {
                mindir = 2;
                min = dirRight;
            }
            if (dirDown < min)
            {
                mindir = 3;
                min = dirDown;
            }
            if (dirLeft < min)
            {
                mindir = 4;
                min = dirLeft;
            }
            
            if (min < 1000)
                return mindir;
            else
                return 0;
        }

        /// <summary>
        /// Walks back from the target (x1, y1) toward the start by following labels min, min - 1
        /// and so on, marking each tile it steps onto as trail. It stops once the next label would
        /// be the start's 1, or when no neighbour fits. For example, min = 3 marks the tiles
        /// labelled 3 and 2, while min = 1, a target beside the start, marks nothing.
        /// </summary>
        private void MakeTracks(int min, int x1, int y1, int x2, int y2)
        {
            int dir;
            int cnt = min;
            int x = x1;
            int y = y1;
            for (dir = 1; (cnt != 1) && (dir != 0); cnt--)
            {
                dir = GetDirection(cnt, x, y, x2, y2);
                switch (dir)
                {
                case 1:
                    y--;
                    break;
                case 2:
                    x++;
                    break;
                case 3:
                    y++;
                    break;
                case 4:
                    x--;
                    break;
                }
                if (dir != 0)
                {
                    // Integer division gives a tile labelled 9 a life of 7 ticks and one labelled
                    // 2 a life of 5, so trail tiles nearer the target last longer.
                    Model.Board [x, y].Count = 5 + cnt / 4;
                    // The stored arrow is the opposite of the step just taken, because the walk
                    // runs from target to start while the ball travels the other way; a step up
                    // stores proc_track_down.
                    switch (dir)
                    {
                    case 1:
                        Model.Board [x, y].Proc = proc_track_down;
                        Inval(x, y);
                        break;
                    case 2:
                        Model.Board [x, y].Proc = proc_track_left;
                        Inval(x, y);
                        break;
                    case 3:
                        Model.Board [x, y].Proc = proc_track_up;
                        Inval(x, y);
                        break;
                    case 4:
                        Model.Board [x, y].Proc = proc_track_right;
                        Inval(x, y);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every label to -1 on balls and 0 elsewhere, then overwrites the start's -1 with 1
        /// and floods from there. It returns 1 when the target has a labelled neighbour and 0
        /// otherwise. Only the reachable case draws the trail, and only when ShTrack is set.
        /// </summary>
        private int CalcTrack(int x1, int y1, int x2, int y2)
        {
            int x = 0;
            int y;
                
            for (; x < Model.BXSize; x++)
            {
                for (y = 0; y < Model.BYSize; y++)
                {
                    if (Model.Board [x, y].Ball > 0)
                        Model.Board [x, y].Track = -1;
                    else
                        Model.Board [x, y].Track = 0;
                }
            }

            int lev = 1;
            Model.Board [x1, y1].Track = 1;
            FillNeighbourgs(ref lev, x1, y1);

            int min;
            if ((min = IsReached(x2, y2)) > 0)
            {
                if (ShTrack)
                {
                    MakeTracks(min, x2, y2, x1, y1);
                    StartSound(GameSoundEnum.tracks);
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Schedules one new ball. A tile counts as free when it is empty or its ball is being
        /// removed, unless it already waits for a spawn. With no free tile, or with the game
        /// already over, it sets GameOver and draws nothing from rndGame. Otherwise it picks a free
        /// tile with rndGame, gives it the color in Next[0] as a spawn with Count 1, and shifts
        /// Next left by one; the last entry keeps its old value until the caller redraws Next.
        /// </summary>
        public void DoAdding()
        {
            int x;
            int y;
            int btot = 0;
            x = 0;

            for (; x < Model.BXSize; x++)
            {
                y = 0;
                for (; y < Model.BYSize; y++)
                {
                    if ((Model.Board [x, y].Ball == 0) || 
                            ((Model.Board [x, y].Proc >= proc_destruct_start) 
                            && (Model.Board [x, y].Proc <= proc_destruct_end)))
                    {
                        if ((Model.Board [x, y].Proc < proc_color1) 
                            || (Model.Board [x, y].Proc > proc_color7))
                            btot++;
                    }
                }
            }

            if ((btot == 0) || Model.GameOver)
            {
                Model.GameOver = true;
                return;
            }

            // A 1-based index into the free tiles, in the same x-outer, y-inner order as the
            // counting pass. For example, with 10 free tiles and a draw of 0.42, sel is 5, so the
            // fifth free tile is chosen.
            int sel = (int)(rndGame.NextDouble() * btot) + 1;
            btot = 0;
            x = 0;

            for (; x < Model.BXSize; x++)
            {
                y = 0;
                for (; y < Model.BYSize; y++)
                {
                    if ((Model.Board [x, y].Ball == 0) || 
                            ((Model.Board [x, y].Proc >= proc_destruct_start) 
                            && (Model.Board [x, y].Proc <= proc_destruct_end)))
                    {
                        if ((Model.Board [x, y].Proc < proc_color1) 
                            || (Model.Board [x, y].Proc > proc_color7))
                        {
                            btot++;
                            if (btot == sel)
                            {
                                // Overwrites any destruct code on that tile, so its removal
                                // animation stops and the old Ball value stays until the spawn
                                // countdown replaces it.
                                Model.Board [x, y].Proc = proc_color1 + Model.Next [0];
                                Model.Board [x, y].Count = 1;
                                Inval(x, y);
                            }
                        }
                    }
                }
            }
            x = 0;

            for (; x < Model.Balls - 1; x++)
            {
                Model.Next [x] = Model.Next [x + 1];
            }
        }

        /// <summary>
        /// Checks the four lines through (x1, y1), horizontal, vertical and both diagonals, for
        /// runs of that tile's color. It marks runs of at least Model.Align for removal, scores
        /// them, and then decides whether a batch of new balls is added. Each run is found by
        /// stepping back to its first tile and counting forward, and a tile with Proc 302 or above
        /// ends a run. The generator position is saved at the end of every call.
        /// </summary>
        private void RemoveLines(int x1, int y1)
        {
            int x, y, ball, s, s1, i1, m1;
            int res = 0;
            // The multiplier is (Level + 1) squared: 1 at level 0, 9 at level 2, 25 at level 4.
            int lev = Model.Level + 1;
            lev *= lev;
            ball = Model.Board [x1, y1].Ball;
            if (ball != 0)
            {
                y = y1;
                x = x1;
                for (; x > 0; x--)
                {
                    if (Model.Board [x - 1, y].Ball != ball 
                        || Model.Board [x - 1, y].Proc >= 302)
                        break;
                }
                s = 0;
                i1 = x;
                for (; x < Model.BXSize; x++)
                {
                    if (Model.Board [x, y].Ball != ball || Model.Board [x, y].Proc >= 302)
                        break;
                    s++;
                }
                if (s >= Model.Align)
                {
                    for (m1 = i1; m1 < x; m1++)
                    {
                        Model.Board [m1, y].Proc = proc_destruct_start;
                    }
                    res++;
                    // A run of s scores (2s + (s - Align) squared) times the multiplier. For
                    // example, level 2 with Align 5 and a run of 6 gives (12 + 1) * 9 = 117.
                    Model.Score += (2 * s + (s - Model.Align) * (s - Model.Align)) * lev * ScoreFactor;
                    RequestUIScoreUpdate = true;
                }
                y = y1;
                x = x1;
                for (; y > 0; y--)
                {
                    if (Model.Board [x, y - 1].Ball != ball 
                        || Model.Board [x, y - 1].Proc >= 302)
                        break;
                }
                s = 0;
                i1 = y;
                for (; y < Model.BYSize; y++)
                {
                    if (Model.Board [x, y].Ball != ball || Model.Board [x, y].Proc >= 302)
                        break;
                    s++;
                }
                if (s >= Model.Align)
                {
                    for (m1 = i1; m1 < y; m1++)
                    {
                        Model.Board [x, m1].Proc = proc_destruct_start;
                    }
                    res++;
                    Model.Score += (2 * s + (s - Model.Align) * (s - Model.Align)) * lev * ScoreFactor;
                    RequestUIScoreUpdate = true;
                }
                y = y1;
                x = x1;
                for (; (x > 0) && (y > 0); y--, x--)
                {
                    if (Model.Board [x - 1, y - 1].Ball != ball 
                        || Model.Board [x - 1, y - 1].Proc >= 302)
                        break;
                }
                s = 0;
                i1 = y;
                // i1 and s1 keep the first y and x of the down-right run, so the marking loop can
                // walk both coordinates together.
                s1 = x;
                for (; x < Model.BXSize && y < Model.BYSize; x++, y++)
                {
                    if (Model.Board [x, y].Ball != ball || Model.Board [x, y].Proc >= 302)
                        break;
                    s++;
                }
                if (s >= Model.Align)
                {
                    for (m1 = i1; m1 < y; m1++, s1++)
                    {
                        Model.Board [s1, m1].Proc = proc_destruct_start;
                    }
                    res++;
                    Model.Score += (2 * s + (s - Model.Align) * (s - Model.Align)) * lev * ScoreFactor;
                    RequestUIScoreUpdate = true;
                }
                y = y1;
                x = x1;
                // Steps up-right to the run's start, then counts down-left; when marking, s1 moves
                // left while m1 moves down.
                for (; x < Model.BXSize - 1 && y > 0; y--, x++)
                {
                    if (Model.Board [x + 1, y - 1].Ball != ball 
                        || Model.Board [x + 1, y - 1].Proc >= 302)
                        break;
                }
                s = 0;
                i1 = y;
                s1 = x;
                
                for (; x >= 0 && y < Model.BYSize; x--, y++)
                {
                    if (Model.Board [x, y].Ball != ball || Model.Board [x, y].Proc >= 302)
                        break;
                    s++;
                }
                if (s >= Model.Align)
                {
                    for (m1 = i1; m1 < y; m1++, s1--)
                    {
                        Model.Board [s1, m1].Proc = proc_destruct_start;
                    }
                    res++;
                    Model.Score += (2 * s + (s - Model.Align) * (s - Model.Align)) * lev * ScoreFactor;
                    RequestUIScoreUpdate = true;
                }
               
                if (res > 0 && !Model.GameOver)
                    StartSound(GameSoundEnum.dissapear);
                
                // On a move that clears lines, crossing lines earn a bonus and WantAdd is cleared,
                // so no batch is added for that move. For example, two lines at once with Align 4
                // at level 0 add 1 * 16 * 1 = 16, while a single line adds 0.
                if (res > 0 && Model.WantAdd > 0)
                {
                    Model.Score += ((res - 1) * (res - 1) * Model.Align * Model.Align * lev * ScoreFactor);
                    Model.WantAdd = 0;
                    RequestUIScoreUpdate = true;
                }
                
            }
            // tot counts balls not being removed, plus empty tiles that are growing or waiting for
            // a ball. When nothing is alive or pending, a batch is added even after a clear.
            int tot = 0;
            x = 0;
            for (; x < Model.BXSize; x++)
            {
                y = 0;
                for (; y < Model.BYSize; y++)
                {
                    if ((Model.Board [x, y].Ball != 0 && Model.Board [x, y].Proc < proc_destruct_start) || 
                        (Model.Board [x, y].Ball == 0 && Model.Board [x, y].Proc >= proc_create_start && Model.Board [x, y].Proc <= proc_create_end) || 
                        (Model.Board [x, y].Ball == 0 && Model.Board [x, y].Proc >= proc_color1))
                        tot++;
                }
            }
            if (tot == 0)
                Model.WantAdd = 1;
            // Adds Model.Balls spawns, plus one more at level 4 when Moves is even, then draws a
            // fresh Next from rndGame. For example, a draw of 0.5 scales to 3, which DoAdding
            // later turns into code 604 and ball color 4.
            if (Model.WantAdd > 0)
            {
                Model.WantAdd = 0;
                StartSound(GameSoundEnum.adding);
                for (x = 0; x < Model.Balls; x++)
                    DoAdding();
                if (Model.Level == 4 && Model.Moves % 2 == 0)
                    DoAdding();
                for (x = 0; x < Model.Balls; x++)
                    Model.Next [x] = (int)(rndGame.NextDouble() * 7.0);
                InvNext = true;
            }
            // Stored after every call so that StartState can move a new rndGame to the same point
            // with SetToPos.
            Model.RndPos = rndGame.Counter;
        }

        /// <summary>
        /// Handles a tap. The first tap selects a still ball. Tapping it again deselects it.
        /// Tapping another still ball moves the selection to it. Tapping an empty tile moves the ball
        /// there when a path exists; otherwise the tile plays a cannot-move effect.
        /// </summary>
        public void RegisterClick(int x, int y)
        {
            if (inclick)
                return;
            
            // Blocks Step's board loop and any nested click until the end of the method.
            inclick=true;
            if (x < Model.BXSize && y < Model.BYSize)
            {
                if (AX < 0)
                {
                    // Only a resting ball (Proc 0) can be selected; a tap on an animating ball or
                    // an empty tile does nothing here.
                    if ((Model.Board [x, y].Ball > 0) && (Model.Board [x, y].Proc == 0))
                    {
                        Model.Board [x, y].Proc = proc_bounce_start;
                        Model.Board [x, y].Inv = true;
                        AX = x;
                        AY = y;
                    }
                } else
                {
                    if (x == AX && y == AY)
                    {
                        Model.Board [x, y].Proc = 0;
                        Model.Board [x, y].Inv = true;
                        AX = -1;
                    } else if ((Model.Board [x, y].Ball != 0) && (Model.Board [x, y].Proc == 0))
                    {
                        Model.Board [AX, AY].Proc = 0;
                        Model.Board [AX, AY].Inv = true;
                        Model.Board [x, y].Proc = proc_bounce_start;
                        Model.Board [x, y].Inv = true;
                        AX = x;
                        AY = y;
                    } else if (Model.Board [x, y].Ball == 0)
                    {
                        // Searches for a path from the selected ball to the tapped empty tile.
                        if (CalcTrack(AX, AY, x, y) > 0)
                        {
                            // The snapshot is taken before any change, so UndoLast restores the
                            // model as it was before this move.
                            PushGameState();
                            Model.Board [AX, AY].Proc = proc_destruct_start;
                            Model.Board [AX, AY].Inv = true;
                            Model.Board [x, y].Proc = proc_create_start;
                            Model.Board [x, y].Inv = true;
                            // The ball value moves to the target at once, while the source keeps
                            // its own until the destruct animation zeroes it, so for a few ticks
                            // both tiles hold the color.
                            Model.Board [x, y].Ball = Model.Board [AX, AY].Ball;
                            AX = -1;
                            // Tells the RemoveLines call that runs when the target finishes
                            // growing to add a batch, unless the move clears a line.
                            Model.WantAdd = 1;
                            Model.Moves++;
                            
                            if (AdsStatus)
                                ++Model.MovesWithAds;
                            
                            RequestUIMovesUpdate = true;
                            // Tools come first, then the bonus. CalculateExtraPoints may clear
                            // LastGameState, which drops the undo snapshot just taken.
                            CalculateToolsAvailable();
                            CalculateExtraPoints();
                        } else
                        {
                            Model.Board [x, y].Proc = proc_cannot_start;
                            Model.Board [x, y].Inv = true;
                        }
                    }
                }
            }
            inclick=false;
        }
        
        /// <summary>
        /// Checks on moves 1, 11, 21 and so on. When fewer than 25 Elapsed units have passed since
        /// the previous checkpoint, it adds a bonus of 10 percent of the score plus 10; for
        /// example, a score of 500 gives 60. LastExtraElapsed starts at -100, so the first
        /// checkpoint after StartNew pays only if Elapsed is below -75. Each checkpoint clears
        /// LastGameState, so that move cannot be undone.
        /// </summary>
        public void CalculateExtraPoints()
        {
            if ((Model.Moves > 0) && ((Model.Moves - 1) % 10 == 0))
            {
                int maxIntervale = LEVEL0_MOVES;
                if (Model.Elapsed - LastExtraElapsed < maxIntervale)
                {
                    ExtraScore = (int)(Model.Score * 0.1f + 10);
                    Model.Score += ExtraScore;
                    RequestUIScoreUpdate = true;
                    RequestUIExtraScore = true;
                }
                LastExtraElapsed = Model.Elapsed;
                LastGameState = "";
            }
        }
        
        /// <summary>
        /// Each move adds Level / 2 + 1 to both accumulators: 1 at levels 0 and 1, 2 at levels 2
        /// and 3, and 3 at level 4. Past its limit an accumulator resets to 0 and grants one tool,
        /// with Tool1 checked first. Because of the else, Tool2 is not granted on a move that
        /// passed Tool1's limit, and its accumulator waits for the next move. For example, starting
        /// from zero at level 0, Tool2 first passes 43 on move 44.
        /// </summary>
        public void CalculateToolsAvailable()
        {
            Model.Tool1Accumulate += (Model.Level / 2 + 1);
            Model.Tool2Accumulate += (Model.Level / 2 + 1);
            if (Model.Tool1Accumulate > TOOL1_ACCUMULATE)
            {
                Model.Tool1Accumulate = 0;
                // Grants stop for a guest who has used more than TOOL1_GUEST_ALLOWED, and for
                // everyone beyond 1000 moves; the accumulator has been reset either way.
                if (((BLService.login == null) && (Model.Tool1Used > TOOL1_GUEST_ALLOWED)) || Model.Moves > 1000)
                    return;
                
                Model.Tool1Available++;
                // The flag is raised only when this grant leaves exactly one unused tool, and for
                // a logged-in player only when login.Tools1 is positive.
                if (((BLService.login == null) || (BLService.login.Tools1 > 0)) && (Model.Tool1Available - Model.Tool1Used == 1))
                    RequestUITool1Added = true;
            } else if (Model.Tool2Accumulate > TOOL2_ACCUMULATE)
            {
                Model.Tool2Accumulate = 0;
                if (((BLService.login == null) && (Model.Tool2Used > TOOL2_GUEST_ALLOWED)) || Model.Moves > 1000)
                    return;
                
                Model.Tool2Available++;
                if ((BLService.login == null) || (BLService.login.Tools2 > 0))
                {
                    if (Model.Tool2Available - Model.Tool2Used == 1)
                        RequestUITool2Added = true; 
                }
            }
        }

        /// <summary>
        /// Accepts levels 0 to 4 but refuses any level at or below a stage the move count has
        /// passed. For example, at 45 moves levels 0 and 1 are refused and 2 to 4 are allowed.
        /// </summary>
        public bool CanSetLevel(int newlevel)
        {
            if (newlevel < 0)
                return false;
            if (newlevel > 4)
                return false;
            if (Model.Moves > LEVEL0_MOVES && newlevel == 0)
                return false;
            if (Model.Moves > LEVEL1_MOVES && newlevel <= 1)
                return false;
            if (Model.Moves > LEVEL2_MOVES && newlevel <= 2)
                return false;
            if (Model.Moves > LEVEL3_MOVES && newlevel <= 3)
                return false;
            
            return true;
        }
        
        /// <summary>
        /// Balls is how many spawns follow a move and Align is the run length that clears. Level 4
        /// keeps level 3's values and differs only by the extra spawn in RemoveLines. A logged-in
        /// player's StartLevel is raised to this level when it is lower, never lowered, and never
        /// set to 4.
        /// </summary>
        public void SetLevel(int level, bool noUIUpdate)
        {
            if (level != Model.Level && !noUIUpdate)
                RequestUILevelUpdate = true;
            
            Model.Level = level;
            switch (level)
            {
            case 0:
                Model.Balls = 2;
                Model.Align = 4;
                break;
            case 1:
                Model.Balls = 3;
                Model.Align = 4;
                break;
            case 2:
                Model.Balls = 2;
                Model.Align = 5;
                break;
            case 3:
                Model.Balls = 3;
                Model.Align = 5;
                break;
            case 4:
                Model.Balls = 3;
                Model.Align = 5;
                break;
            }
            if ((BLService.login != null) && (level < 4) && (BLService.login.StartLevel < level))
                BLService.login.StartLevel = level;
        }
        
        #endregion
        
        #region undo

        public bool CanUndo()
        {
            // True while the snapshot from PushGameState is still held.
            return (LastGameState != "");
        }
        
        
        /// <summary>
        /// The rndGame call comes before the model is serialized; UndoLast later calls rndGame.Undo
        /// after restoring the model.
        /// </summary>
        public void PushGameState()
        {
            rndGame.RegisterMoveStart();
            LastGameState = Model.Serialize();
            lastAX = AX;
            lastAY = AY;
        }
        
        /// <summary>
        /// Restores at most one step: the snapshot is dropped after use, so a second call does
        /// nothing until the next PushGameState.
        /// </summary>
        public void PopGameState()
        {
            if (LastGameState == "")
                return;
            
            Model.Deserialize(LastGameState);
            LastGameState = "";
        }
        
        /// <summary>
        /// Elapsed is carried across the restore, so undo does not roll back play time. The
        /// selection from before the move comes back from lastAX and lastAY, and GameOverProcessed
        /// is cleared so the sound plays again if the restored game ends.
        /// </summary>
        public void UndoLast()
        {
            inclick = false;
            if (LastGameState == "")
                return;
            
            int elapsed = Model.Elapsed;
            PopGameState();
            rndGame.Undo();
            GameOverProcessed = false;
            RequestUIMovesUpdate = true;
            RequestUIScoreUpdate = true;
            AX = lastAX;
            AY = lastAY;
            Model.Elapsed = elapsed;
        }
        
        
        /// <summary>
        /// Sets Proc to 0 through the local t for each tile whose Proc is in the bounce range 101
        /// to 116; it does not touch AX, AY or Inv.
        /// </summary>
        public void StopBouncing()
        {
            for (int x = 0; x < Model.BXSize; x++)
            {
                for (int y = 0; y < Model.BYSize; y++)
                {
                    Tile t = Model.Board [x, y];
                    if ((t.Proc >= proc_bounce_start) && (t.Proc <= proc_bounce_end))
                        t.Proc = 0;
                }
            }
        }
        #endregion
        
        #region get model from navigation
        
        /// <summary>
        /// Rebuilds a game from a serialized state. The model is created or reset and filled from
        /// the string, then rndGame is reseeded with GameSeed and moved to RndPos, the position
        /// that RemoveLines or StartNew last stored, so later spawns follow the same sequence.
        /// </summary>
        public void StartState(string state)
        {
            if (Model == null)
                Model = new GameState();
            else
                Model.Reset();
            
            Model.Deserialize(state);
            rndGame = new RepeatableRandom(Model.GameSeed);
            rndGame.SetToPos(Model.RndPos);
        }
        
        /// <summary>
        /// Starts a fresh game: it reports the old game's ad usage, resets the model and the undo
        /// snapshot, sets the level and seed, and schedules the opening batch of balls.
        /// </summary>
        public void StartNew()
        {
            inclick = false;
            if (Model == null)
                Model = new GameState();
            else
            {
                // The ad counters are copied into locals before Model.Reset and reported on a
                // background thread, so the report carries the finished game's values and the
                // caller does not wait for it.
                if (BLService.login != null && (Model.AdsClicked > 0 || Model.MovesWithAds > 0))
                {
                    int adsClicked = Model.AdsClicked;
                    int movesWithAds = Model.MovesWithAds;
                    new Thread(delegate() { BLService.SaveAdsUsage(adsClicked, movesWithAds); }).Start();
                }
                
                Model.Reset();
                LastGameState="";
            }
            
            // Guests always start at level 3 and logged-in players at their StartLevel; noUIUpdate
            // true keeps RequestUILevelUpdate from being raised.
            if (BLService.login == null)
                SetLevel(3, true);
            else
                SetLevel(BLService.login.StartLevel, true);
            
            LastExtraElapsed = -100;
            
            RequestUIMovesUpdate = true;
            RequestUIScoreUpdate = true;
            // Challenges keep the seed read in RefreshChallengeData; other games take a new seed
            // from rndUI times the clock's millisecond.
            if (Model.ChallengeID == 0)
                Model.GameSeed = rndUI.Next(1, 1000000000) * DateTime.Now.Millisecond;
            rndGame = new RepeatableRandom(Model.GameSeed);
            int x, y;
            // Next is filled, one batch is scheduled with each DoAdding using up Next[0], and Next
            // is drawn again. Because WantAdd is left at 1, the first of these balls to finish
            // growing reaches RemoveLines with it still set and adds one more batch, unless that
            // ball completes a line.
            for (x = 0; x < Model.Balls; x++)
                Model.Next [x] = (int)(rndGame.NextDouble() * 7.0);
            for (y = 0; y < Model.Balls; y++)
                DoAdding();
            for (x = 0; x < Model.Balls; x++)
                Model.Next [x] = (int)(rndGame.NextDouble() * 7.0);
            Model.RndPos = rndGame.Counter;
            AX = -1;
            Model.WantAdd = 1;
        }
        
        /// <summary>
        /// Reports the result with the new-challenge flag false, then zeroes the ad counters, so a
        /// later StartNew does not report them again.
        /// </summary>
        public void SaveFinishedGame()
        {
            BLService.SaveFinishedGame(Model.GameType, Model.Score, Model.Moves, Model.Elapsed, Model.AdsClicked, Model.MovesWithAds, false,Model.GameSeed,Model.ChallengeID);
            Model.MovesWithAds = 0;
            Model.AdsClicked = 0;
        }
        
        /// <summary>
        /// Sends the same report with the flag true, then reads LastID from T_Return. The last row
        /// read wins, and any database error leaves the result at 0.
        /// </summary>
        public int SaveAsNewChallenge()
        {
            BLService.SaveFinishedGame(Model.GameType, Model.Score, Model.Moves, Model.Elapsed, Model.AdsClicked, Model.MovesWithAds, true,Model.GameSeed,Model.ChallengeID);
            Model.MovesWithAds = 0;
            Model.AdsClicked = 0;
            int id=0;
            try
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();

                    using (SqliteDataReader r = DbHelper.ExecSQL(conn,
                              "select LastID from T_Return"))
                    {
                        while (r.Read())
                        {
                            id= r.GetInt32(0);
                        }
                    }           
                    conn.Close();			
                }
            }
            catch
            {
            }
            
            return id;
        }
        #endregion
        
        #region tools
        
        /// <summary>
        /// The bomb covers a 4 by 4 square whose smallest x and y are tool_x and tool_y. The can
        /// covers three tiles on row tool_y and three on row tool_y + 2, plus the middle tile
        /// between them, 7 in all. For example, a can at (2, 5) covers x 2 to 4 on rows 5 and 7,
        /// and the tile (3, 6).
        /// </summary>
        public bool IsToolTile(DragModeEnum mode, int tool_x, int tool_y, int x, int y)
        {
            switch (mode)
            {
            case DragModeEnum.bomb:
                if (x >= tool_x && x < tool_x + 4 && y >= tool_y && y < tool_y + 4)
                    return true;
                break;
            case DragModeEnum.can:
                if (x >= tool_x && x < tool_x + 3)
                {
                    if (y == tool_y || y == tool_y + 2)
                        return true;
                }   
                if (x == tool_x + 1 && y == tool_y + 1)
                    return true;
                break;
            }
            return false;
        }
        
        /// <summary>
        /// Only recolors tiles that already hold a ball; empty tiles stay empty.
        /// </summary>
        private void SetColor(int x, int y, int color)
        {
            if (x < Model.BXSize && y < Model.BYSize && Model.Board [x, y].Ball > 0)
                Model.Board [x, y].Ball = color;
        }
        
        /// <summary>
        /// Recolors every ball under the tool first and only then checks lines, so a run made of
        /// several recolored balls is seen whole. Each use is reported to BLService as 1 for the
        /// bomb or 2 for the can, bumps the matching used counter, drops the undo snapshot and
        /// starts a background account update; Moves is not changed.
        /// </summary>
        public void ApplyTool(DragModeEnum tool, int xb, int yb, int color)
        {
            Console.WriteLine("ApplyTool:"+xb+","+yb);
            
            for (int x = 0; x < Model.BXSize; x++)
            {
                for (int y = 0; y < Model.BYSize; y++)
                {   
                    if (IsToolTile(tool, xb, yb, x, y))
                        SetColor(x, y, color);
                }
            }
            for (int x = 0; x < Model.BXSize; x++)
            {
                for (int y = 0; y < Model.BYSize; y++)
                {   
                    // A ball already marked by a line found from an earlier tile is not checked
                    // again, or that line would be scored once for each of its tool tiles.
                    if (IsToolTile(tool, xb, yb, x, y) && Model.Board [x, y].Proc != proc_destruct_start)
                        RemoveLines(x, y);
                }
            }
            BLService.RegisterToolUse(tool == DragModeEnum.bomb ? 1 : 2,color);
            
            if (tool == DragModeEnum.bomb)
               Model.Tool1Used ++;
            if (tool == DragModeEnum.can)
               Model.Tool2Used ++;
            
            LastGameState = "";
            RequestUIMovesUpdate = true;
            new Thread(delegate() { BLService.UpdateAccountData();  }).Start();
        }
        #endregion
    }
}
