using UnityEngine;
using System;
using Valvador;
using Valvador.Log;
using Valvador.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace BlackSurvival.Model
{
    public class ApiResultContainer
    {
    /// <summary>
    /// 성공여부 결과값
    /// </summary>
        [JsonProperty ("cod")]
        public int code;

        public string msg;

    /// <summary>
    /// 성공실패 여부에 대한 행동 명령어 - 처리는 RequestDelegate에서 한다
    /// </summary>
        [JsonProperty ("eac")]
        public ErrorAction errorAction;
    }

    /// <summary>
    /// 모든 ApiRequest의 리턴값을 통일을 위해 Container 클래스를 통해 갖는다
    /// </summary>
    public class ApiResultContainer<T> : ApiResultContainer
    {
    /// <summary>
    /// 각 함수의 고유 리턴값 형태 - 결과값이 없을 경우 null
    /// </summary>
        [JsonProperty ("rst")]
        public T results;
    }

    /// <summary>
    /// 에셋번들 클래스
    /// </summary>
    public class AssetBundle
    {
    /// <summary>
    /// 에셋번들이 포함된 장 이름
    /// </summary>
        [JsonProperty ("abn")]
        public string name;
    /// <summary>
    /// 리소스의 버전
    /// </summary>
        [JsonProperty ("vsn")]
        public int version;

    [JsonIgnore]
        public float DownloadProgress { get; set; } // 각 파일의 다운로드 퍼센트 저장

    /// <summary>
    /// 권투 다운되는 파일별 언어
    /// </summary>
        public string language;

    /// <summary>
    /// 로컬에서 리소스 캐싱을 하지 않아야 하는경우 (그때그때 다운로드 받아야 하는 경우)
    /// </summary>
        public bool ignoreIndexing;

        public bool isLocalizedResource;    // localization에 따라 reponse에 포함 되었는지 체크용
        public bool isSound;                // sound resource인지 체크용
        public bool isCommon;               // common resource인지 체크용
        public string announceName = "Tomas";     // 공지팝업의 자산번들별 상이한 초기이름

    /// <summary>
    /// 다운로드시의 파일이름. ex) name_os_version.unity3d
    /// </summary>
        [JsonIgnore]
        public string FileName { get { return GetFileName (); } }
    /// <summary>
    /// 에셋번들이 저장된 경로
    /// </summary>
        [JsonIgnore]
        public string FullPath { get { return GetFullPath (); } }
    /// <summary>
    /// 에셋번들 파일이 단말에 실제로 저장되어있는지의 여부
    /// </summary>
        [JsonIgnore]
        public bool IsFileExists
        {
            get
            {
                try
                {
                    var path = GetFullPath ();
                    ArchLogger.Log ("[FileExistCheck] path {0}, exist {1}", path, File.Exists (path));
                    return File.Exists (path);
                }
                catch (Exception e)
                {
                    Valvador.Log.Logger.Error (e);
                }

                return false;
            }
        }

        /// <summary>
        /// 에셋번들 저장 최상위 경로
        /// </summary>
        [JsonIgnore]
        public static string AssetBundlePath
        {
            get { return Path.Combine (ArchFileHandler.GetWritablePath (), "assetbundles"); }
        }

        public string GetOSType(bool isFileName)
        {
            string os = string.Empty;

            if (isFileName)
            {
                os = "Android";
                if (isCommon)
                    os = "Common";

                return os;
            }
            os = "ANDROID";
            if (isCommon)
                os = "COMMON";

            return os;
        }

    /// <summary>
    /// 게임내에서 현실적으로 사용할 파일명
    /// </summary>
    /// <returns>The file name.</returns>
        public string GetFileName()
        {
            string OS = GetOSType(true);

            if (isLocalizedResource)
            {
                return name + "_" + language + "_" + OS + "_" + version + ".unity3d";
            }

            return name + "_" + OS + "_" + version + ".unity3d";
        }

        public string GetSaveName()
        {
            if (isLocalizedResource)
            {
                return name + "_" + language;
            }

            return name;
        }

    /// <summary>
    /// 게임내에서 실제로 사용할 파일 경로명. 즉 시스템적으로 완전한 파일명
    /// </summary>
    /// <returns>The full path.</returns>
        public string GetFullPath()
        {
            if (File.Exists (Path.Combine (AssetBundlePath, GetFileName ())))
            {
                ArchLogger.DebugHighlight ("[파일존재 O] " + GetFileName ());
            }
            else
            {
                ArchLogger.DebugHighlight ("[파일존재 X] " + GetFileName ());
            }
            return Path.Combine (AssetBundlePath, GetFileName ());
        }

    /// <summary>
    /// 에셋번들 파일을 단말에서 제거할때 사용
    /// </summary>
    /// <returns><c>true</c> if this instance delete; otherwise, <c>false</c>.</returns>
        public bool Delete()
        {
            try
            {
                var path = GetFullPath ();
                if (File.Exists (path))
                {
                    PlayerPrefs.DeleteKey (GetSaveName ());

                    File.Delete (path);

                    ArchLogger.Log ("<color=#FF0000>[AssetBundle deleted]</color> : {0}", GetFileName ());

                    return true;
                }
            }
            catch (Exception e)
            {
                Valvador.Log.Logger.Error (e);
            }

            return false;
        }
    }
}
