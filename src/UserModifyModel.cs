/*
 * Keeps an editable copy of a user's settings, keyed by UserSettingType and filled once from a
 * User. GetProperty returns a value only when the requested type exactly matches the stored
 * runtime type. SetProperty converts each new value to the stored type, so every key keeps its
 * first type.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public class UserModifyModel
{
	private Dictionary<UserSettingType, object> userProperties;

	public UserModifyModel(User user)
	{
		userProperties = new Dictionary<UserSettingType, object>();
		userProperties.Add(UserSettingType.Push, user.receivePushMsg);
		userProperties.Add(UserSettingType.TermArgee, user.termsAgree);
		userProperties.Add(UserSettingType.Bgm, user.bgm);
		userProperties.Add(UserSettingType.Fx, user.soundEffect);
		userProperties.Add(UserSettingType.LastWord, user.lastword);
		userProperties.Add(UserSettingType.WatchWord, user.watchword);
		userProperties.Add(UserSettingType.AppLanguage, user.appLanguageCode);
		userProperties.Add(UserSettingType.VoiceLanguage, user.voiceLanguageCode);
	}

	public T GetProperty<T>(UserSettingType settingType)
	{
		// A missing key, a null value or a type mismatch all log and return default(T), such as
		// false for bool or null for string.
		if (!userProperties.ContainsKey(settingType))
		{
			ArchLogger.Error("[SettingView.UserStting.GetProperty] not found key = {0}", settingType.ToString());
			return default(T);
		}
		if (userProperties[settingType] == null)
		{
			ArchLogger.Warning("[SettingView.UserStting.GetProperty] value is null /  type = {0}", settingType.ToString());
			return default(T);
		}
		if (typeof(T) == userProperties[settingType].GetType())
		{
			return (T)Convert.ChangeType(userProperties[settingType], typeof(T));
		}
		ArchLogger.Error("[SettingView.UserStting.GetProperty] not matched type = {0}", settingType.ToString());
		return default(T);
	}

	public void SetProperty(UserSettingType settingType, object value)
	{
		if (value == null)
		{
			ArchLogger.Error("[SettingView.UserStting.SetProperty] value is null / type = {0}", settingType.ToString());
			return;
		}
		if (!userProperties.ContainsKey(settingType))
		{
			ArchLogger.Error("[SettingView.UserStting.SetProperty] not found key / type = {0}", settingType.ToString());
			return;
		}
		// A key that started as null takes on the new value's type here; without this step,
		// GetType on null would throw.
		if (userProperties[settingType] == null)
		{
			userProperties[settingType] = value;
		}
		Type type = userProperties[settingType].GetType();
		// Convert.ChangeType throws when the value cannot become that type, such as a non-numeric
		// string converted into an int.
		userProperties[settingType] = Convert.ChangeType(value, type);
	}
}
