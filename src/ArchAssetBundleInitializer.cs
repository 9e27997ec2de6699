/*
 * Marks entries of the latest asset bundle list. The "Sound" bundle becomes a common, localized,
 * non-indexed sound bundle tagged with the current voice language. The "L10n" bundle, if present,
 * becomes common and non-indexed. A null list or a missing Sound bundle reports through both
 * callbacks and returns before L10n is touched.
 */
using System;
using System.Collections.Generic;

using BlackSurvival.Model;

public class ArchAssetBundleInitializer
{
	public static void SetAssetBundleInfo(List<BlackSurvival.Model.AssetBundle> latestAssetBundles, Action<string> showDebugMsg, Action<string> err)
	{
		// 오픈할 음성 정보 찾기.
		if( latestAssetBundles == null) {
			showDebugMsg("Err-AssetNull-Voice");
			err(LocalizationDB.Dynamic("다운로드 가능한 음성팩 정보 요청 실패"));
			return ;
		}
		// The match is exact and case-sensitive, and an entry with a null name makes Equals throw.
		BlackSurvival.Model.AssetBundle voice = latestAssetBundles.Find(i => i.name.Equals ("Sound"));
		if (voice == null) {
			showDebugMsg("Err-Sound");
			err(LocalizationDB.Dynamic("다운로드 가능한 음성팩 정보 요청 실패"));
			return ;
		}

		ArchLogger.DebugHighlight ("[GameInitializeEntry_InitApp] LocalizationDB.voiceLanguage = " + LocalizationDB.voiceLanguage);
		voice.ignoreIndexing = true;
		voice.isLocalizedResource = true;
		voice.isSound = true;
		voice.language = LocalizationDB.voiceLanguage.ToString ();
		voice.isCommon = true;
		
		// 번역 정보도 받아온다.
		BlackSurvival.Model.AssetBundle l10n = latestAssetBundles.Find(i => i.name.Equals ("L10n"));
		// This message is sent even when L10n is absent; in that case nothing changes and no error
		// is raised.
		showDebugMsg("L10N-Sound");
		if (l10n != null) {
			l10n.ignoreIndexing = true;
			l10n.isCommon = true;

		}
	}
}
