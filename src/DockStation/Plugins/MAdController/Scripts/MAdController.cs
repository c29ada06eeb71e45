using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Показ рекламы
/// </summary>
public class MAdController : DockStation.Module
{
    //Поставщики рекламы
    public enum ADProvider
    {
        UnityAD
    }

    [SerializeField]
    private string gameId;      //Идентификатор игры в Unity Ads
    [SerializeField]
    private bool testMode;      //Тестовый режим

    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Advertisement.Initialize(gameId, testMode);
    }

    /// <summary>
    /// Запуск модуля
    /// </summary>
    public override void LaunchModule()
    {

    }

    /// <summary>
    /// Показать баннер
    /// </summary>
    public void ShowBanner()
    {
        Advertisement.Banner.Show("banner");
    }

    /// <summary>
    /// Показать межстраничную рекламу
    /// </summary>
    /// <param name="isSkippable">Можно пропустить</param>
    public void ShowInterstitial(bool isSkippable)
    {
        Advertisement.Show(isSkippable ? "video" : "rewardedVideo", new ShowOptions());
    }

    /// <summary>
    /// Показать межстраничную рекламу поставщика
    /// </summary>
    public void ShowInterstitial(ADProvider provider)
    {
        switch (provider)
        {
            case ADProvider.UnityAD:
                Advertisement.Show("video", new ShowOptions());
                break;
        }
    }

    /// <summary>
    /// Показать рекламу с наградой
    /// </summary>
    /// <param name="onSuccess">Выдать награду: только если реклама досмотрена</param>
    public void ShowInterstitial(Action onSuccess, ADProvider provider)
    {
        switch (provider)
        {
            case ADProvider.UnityAD:
                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = result => { if (result == ShowResult.Finished && onSuccess != null) onSuccess(); }
                });
                break;
        }
    }
}
