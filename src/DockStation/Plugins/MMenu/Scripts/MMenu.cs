using System;

/// <summary>
/// Меню: сообщает о нажатии кнопок "Старт" и "Назад"
/// </summary>
public class MMenu : DockStation.Module
{
    public event Action onBtnBack_Click;    //Нажата кнопка "Назад"
    public event Action onBtnStart_Click;   //Нажата кнопка "Старт"

    /// <summary>
    /// Запуск модуля
    /// </summary>
    public override void LaunchModule()
    {

    }

    /// <summary>
    /// Кнопка "Назад"
    /// </summary>
    public void BtnBack_Click()
    {
        if (onBtnBack_Click != null) onBtnBack_Click();
    }

    /// <summary>
    /// Кнопка "Старт"
    /// </summary>
    public void BtnStart_Click()
    {
        if (onBtnStart_Click != null) onBtnStart_Click();
    }
}
