/*
 * Loads the game's data tables into the static GameDB fields at startup. Load resets state and
 * starts _Load, which queues one job per table and then polls once per frame. Each frame it
 * updates the title-screen progress bar, finishes when no job is queued or running, stops on the
 * first exception reported by persist, and otherwise starts at most one job while fewer than two
 * are running. Every job must decrement concurrentJob when it finishes, or the loop never
 * completes. On an error, a popup's retry button calls Load again from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameDBLoader : SingletonMonoBehaviour<GameDBLoader>
{
    public bool isInitialized;
    private GameDBPersist persist;

    /// <summary>
    /// Pending table jobs, rebuilt on every Load; a job is dispatched by dequeuing it and invoking
    /// it.
    /// </summary>
    private Queue<Action> jobQueue;
    private const int MAX_CONCURRENT_JOB = 2;
    /// <summary>
    /// Total jobs queued in this load, used as the denominator for progress.
    /// </summary>
    private int maxJobCount;
    /// <summary>
    /// Jobs started and not yet finished; the dispatcher keeps it below MAX_CONCURRENT_JOB.
    /// </summary>
    private int concurrentJob;
    private Exception jobException;

    /// <summary>
    /// Clears every field before starting, so a retry after a failure reloads all tables rather
    /// than continuing the old queue.
    /// </summary>
    public Coroutine Load()
    {
        isInitialized = false;
        persist = null;
        jobQueue = null;
        maxJobCount = 0;
        concurrentJob = 0;
        jobException = null;

        return StartCoroutine(_Load());
    }

    /// <summary>
    /// Queues a job that loads the model for key and wraps it in TypeDB through reflection, so
    /// TypeDB needs a public constructor taking one TypeModel; Activator.CreateInstance throws if
    /// there is none.
    /// </summary>
    private void AddEntry<TypeDB, TypeModel>(string key, Action<TypeDB> callback) where TypeModel : class
    {
        maxJobCount++;
        jobQueue.Enqueue(() =>
        {
            persist.Load<TypeModel>(key, (TypeModel data) =>
            {
                // The callback stores the table before the counter drops, so the table is assigned
                // before this job counts as finished.
                callback((TypeDB)Activator.CreateInstance(typeof(TypeDB), new object[] { data }));
                concurrentJob--;
            });
        });
    }

    /// <summary>
    /// A raw action is queued as it is, so the action itself must decrement concurrentJob when it
    /// completes.
    /// </summary>
    private void AddEntry(Action action)
    {
        maxJobCount++;
        jobQueue.Enqueue(action);
    }

    /// <summary>
    /// Logs the failure to both loggers, records an unsuccessful GameDB event, and shows an error
    /// popup whose callback restarts the whole load.
    /// </summary>
    private void HandleException(Exception e)
    {
        ArchLogger.Exception(e);
        ArchFabric.inst.logException(e);
        ArchFabric.inst.logCustom(ArchFabric.CustomLog.GameDB, "Success", "false", "Cause", e.ToString());

        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("데이터를 불러오지 못했습니다.\\n네트워크 상태를 확인해주세요."), (EventDelegate.Callback)(() =>
        {
            Load();
        }));
    }

    private IEnumerator _Load()
    {
        persist = new GameDBPersist();
        jobQueue = new Queue<Action>();

        if (SceneTitle.Instance != null)
        {
        }

        // Waits half a second before creating and loading anything.
        yield return new WaitForSeconds(0.5f);

        if (!persist.isInitialized)
        {
            bool isSuccess = false;
            // Init reports its result through the callback; when it reports failure the coroutine
            // ends without showing the popup, and isInitialized stays false.
            yield return persist.Init((bool res) =>
            {
                isSuccess = res;
            });

            if (!isSuccess)
            {
                yield break;
            }
        }

        AddEntry<ItemDB, ItemDB.Model>("item", (ItemDB data) =>
        {
            GameDB.item = data;
        });

        AddEntry<BattleDB, BattleDB.Model>("battle", (BattleDB data) =>
        {
            GameDB.battle = data;
        });

        AddEntry<CharacterDB, CharacterDB.Model>("character", (CharacterDB data) =>
        {
            GameDB.character = data;
        });

        AddEntry<MonsterDB, MonsterDB.Model>("monster", (MonsterDB data) =>
        {
            GameDB.monster = data;
        });

        AddEntry<FieldTypeDB, FieldTypeDB.Model>("field", (FieldTypeDB data) =>
        {
            GameDB.fieldType = data;
        });

        AddEntry<LeagueDB, LeagueDB.Model>("league", (LeagueDB data) =>
        {
            GameDB.league = data;
        });

        AddEntry<ProductDB, ProductDB.Model>("product", (ProductDB data) =>
        {
            GameDB.product = data;
        });

        AddEntry<QuestDB, QuestDB.Model>("quest", (QuestDB data) =>
        {
            GameDB.quest = data;
        });

        AddEntry<SkillDB, SkillDB.Model>("skill", (SkillDB data) =>
        {
            GameDB.skill = data;
        });

        AddEntry<WebResourceDB, WebResourceDB.Model>("webResource", (WebResourceDB data) =>
        {
            GameDB.webResource = data;
        });

        AddEntry<AttendanceEventDB, AttendanceEventDB.Model>("attendanceEvent", (AttendanceEventDB data) =>
        {
            GameDB.attendanceEvent = data;
        });

        AddEntry<ResearchLevelDB, ResearchLevelDB.Model>("researcherLevel", (ResearchLevelDB data) =>
        {
            GameDB.researcherLevel = data;
        });

        AddEntry<MiniLeagueDB, MiniLeagueDB.Model>("miniLeague", (MiniLeagueDB data) =>
        {
            GameDB.miniLeague = data;
        });

        // The scenario table is built locally rather than through persist, so this job decrements
        // the counter itself and sends a constructor exception to the retry popup.
        AddEntry(() =>
        {
            try
            {
                GameDB.scenario = new BlackSurvival.Model.ScenarioDB();
                concurrentJob--;
            }
            catch (Exception e)
            {
                jobException = e;
            }
        });

        while (true)
        {
            // Despite its name, this counts jobs already dequeued (started), not jobs still
            // waiting.
            int remainJobCount = maxJobCount - jobQueue.Count;

            if (SceneTitle.Instance != null)
            {
                if (maxJobCount == 0)
                {
                    SceneTitle.Instance.SetProgressValue(11.0f);
                }
                else
                {
                    // Maps dispatched jobs onto the 7–11 range using integer division: with 14
                    // jobs and 7 dispatched, 7 + 28/14 = 9; when all 14 are dispatched it reaches
                    // 11.
                    int currentProgress = 7 + ((remainJobCount * 4) / maxJobCount);
                    SceneTitle.Instance.SetProgressValue(currentProgress);
                }
            }

            if (SceneTitle.Instance != null)
            {
            }

            // Completion is checked before exceptions, so once every job has finished, an
            // exception still pending in persist is not reported.
            if (concurrentJob == 0 && jobQueue.Count == 0)
            {
                ArchFabric.inst.logCustom(ArchFabric.CustomLog.GameDB, "Success", "true");
                isInitialized = true;
                yield break;
            }

            // Load errors are not thrown into this coroutine; persist or a local job stores them
            // and the loop polls for one each frame.
            Exception ex = jobException ?? persist.DequeueException();
            if (ex != null)
            {
                HandleException(ex);
                yield break;
            }

            // Starts at most one job per frame, even when both slots are free.
            if (concurrentJob < MAX_CONCURRENT_JOB && jobQueue.Count > 0)
            {
                concurrentJob++;
                Action action = jobQueue.Dequeue();
                action();
            }

            yield return null;
        }
    }

}
