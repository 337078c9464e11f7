/*
 * Runs the end-of-run flow and a periodic car purchase offer. After the pre-game-over event it
 * waits, then either opens the continue screen or ends the game, and ending the game restarts it.
 * At each core start it counts down a stored game counter. When the counter reaches zero it picks
 * a locked diamond car to offer.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;

public class GameManager : GameManagerBase, IInitializationEvents
{
    //==================

    [ReadOnly] public CarData OfferCarData;
    
    public GameManagerRefs Refs;
    public float MinDistanceContinueAllowed = 100;
    public float GameOverDelayAfterKill = 2;
    public int GamesUntilNextOffer = 10;
    private int m_GamesUntilNextOfferMul = 1;
    //==================

    public void OnInit_AppLaunch()
    {
        StorageManager.StorageData.GamesToShowOffer = GamesUntilNextOffer;
    }

    public void OnInit_Init()
    {
    }
    
    public override void OnCoreLoop_Start()
    {
        base.OnCoreLoop_Start();

        CheckOffer();
    }

    public override void OnGame_OnGamePreOver()
    {
        base.OnGame_OnGamePreOver();

        DOVirtual.DelayedCall(GameOverDelayAfterKill, () =>
        {
            // Both limits must hold: the distance reached, and continues used still below the
            // configured maximum.
            if (LevelManager.CurrentDistance >= MinDistanceContinueAllowed &&
                CurrContinuesAmount < GlobalConfig<GameSettings>.Instance.AdsMediation.MaxContinueAmount)
            {
                MenuManager.OpenMenuScreen("Screen_Continue2");
            }
            else
            {
                OnGame_OnGameOver();
            }
        });
    }

    public override void OnGame_OnGameOver()
    {
        base.OnGame_OnGameOver();

        RestartGame();
    }

    private void CheckOffer()
    {
        if (StorageManager.StorageData.GamesToShowOffer <= 0)
        {
            for (int i = 0; i < StorageManager.CarsData.Length; i++)
            {
                // Random picks can repeat, so all CarsData.Length tries may miss a locked diamond
                // car. The counter then stays at or below zero and the offer is tried again at the
                // next start.
                CarData randomCarData = StorageManager.CarsData.GetRandomItem();

                if (randomCarData != null && randomCarData.UnlockMode == CarUnlockMode.Diamonds &&
                    !StorageManager.StorageData.IsCarUnlocked(randomCarData.name))
                {
                    OfferCarData = randomCarData;

                    DOVirtual.DelayedCall(0.2f, () => { MenuManager.OpenMenuScreen("Screen_PurchaseOffer"); });

                    m_GamesUntilNextOfferMul++;
                    // The gap grows each time: with 10, the next offer waits 20 games, then 30.
                    // The multiplier isn't stored and restarts at 1 each launch.
                    StorageManager.StorageData.GamesToShowOffer = GamesUntilNextOffer * m_GamesUntilNextOfferMul;

                    break;
                }
            }
        }
        else
        {
            StorageManager.StorageData.GamesToShowOffer--;
        }
    }
    
    //===================
}
