using System;
using UnityEngine;

/// <summary>
/// Переключатель экранов: показывает один экран из списка, остальные прячет
/// </summary>
public class MScreensSwitcher : DockStation.Module
{
    //Экран
    [Serializable]
    public class ScreenSet
    {
        public GameObject gameObject;   //Объект экрана
    }

    public ScreenSet[] screens = new ScreenSet[0];  //Экраны
    public GameObject currentScreen;                //Текущий экран
    public bool isDefaultBehavior_OnStart = true;   //"Старт" меню переключает на следующий экран
    public bool isDefaultBehavior_OnBack = true;    //"Назад" меню переключает на предыдущий экран

    public event Action<ScreenSet> onScreen_Change; //Экран сменился

    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        lstRequiredModuls.Add(typeof(MMenu));
    }

    protected override bool Initialization()
    {
        bool b = base.Initialization();
        if (b)
        {
            requiredModule<MMenu>().onBtnStart_Click += () => { if (isDefaultBehavior_OnStart) SetScreenByOffset(1); };
            requiredModule<MMenu>().onBtnBack_Click += () => { if (isDefaultBehavior_OnBack) SetScreenByOffset(-1); };
        }
        return b;
    }

    /// <summary>
    /// Запуск модуля
    /// </summary>
    public override void LaunchModule()
    {

    }

    /// <summary>
    /// Показать экран
    /// </summary>
    /// <param name="screen">Объект экрана из списка</param>
    public void SetScreen(GameObject screen)
    {
        ScreenSet set = Array.Find(screens, s => s.gameObject == screen);
        if (set == null)
        {
            Debug.LogErrorFormat("Module {0}: Screen \"{1}\" is not in the list!", Name, screen ? screen.name : "null");
            return;
        }

        foreach (var s in screens)
        {
            if (s != set) s.gameObject.SetActive(false);
        }
        set.gameObject.SetActive(true);
        currentScreen = screen;

        if (onScreen_Change != null) onScreen_Change(set);
    }

    /// <summary>
    /// Показать экран, отстоящий от текущего на offset в списке
    /// </summary>
    private void SetScreenByOffset(int offset)
    {
        int i = Array.FindIndex(screens, s => s.gameObject == currentScreen) + offset;
        if (i >= 0 && i < screens.Length) SetScreen(screens[i].gameObject);
    }
}
