/*
 * Internal contract for push registration and switching push state with a callback.
 */
using System;

interface IPushHandler
{
    void RegisterForPush();
    bool IsCheckableRestered();
    bool IsRegistered();
    bool IsDone();
    void Done();
    void UpdatePushState(bool isOn, Action callback);
}
