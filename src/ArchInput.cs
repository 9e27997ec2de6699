using System.Collections.Generic;
using UnityEngine;

public delegate void ArchButtonClickEvent(ButtonProperty buttonProperty);

public interface ArchInput
{
    /// <summary>
    /// UIKeyController용
    /// </summary>
    List<string> GetKeyCodes();

    /// <summary>
    /// UI KeyController용
    /// button이 아닌 axi
    /// </summary>
    float GetAxi();

    bool isPressed { get; }
    bool isKeyDown { get; }
    bool isKeyUp { get; }

    bool IsUsedRecently();
}
