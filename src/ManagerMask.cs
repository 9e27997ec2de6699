using System;

/// <summary>
/// Manager 설정 값들.
/// </summary>
[Flags]
public enum ManagerMask {
	None             = 0,
	All              = 1 << 0,
	BadWord          = 1 << 1,
	Domain           = 1 << 2,
    Capitalization   = 1 << 3,
    Punctuation      = 1 << 4,
}
