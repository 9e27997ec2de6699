// The game server's stand-in: /init, /serverCheck and the data tables under /metaData.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Api
	{
		private void AddStartRoutes()
		{
			Open("GET", "/init", c =>
			{
				JObject rst = new JObject();
				rst["assetDownloadUrlBase"] = Program.CdnBase;
				rst["assetDownloadUrlAws"] = Program.CdnBase;
				rst["latestAssetBundles"] = new JArray(((JArray)data.Server["assetBundles"] ?? new JArray()).Select(b => new JObject { ["abn"] = b["name"], ["vsn"] = b["version"] }));
				rst["bonusRewardEvents"] = Views.BonusEvents(data);
				rst["updateRecommended"] = false;
				rst["serverCheck"] = store.Maintenance;
				rst["serverCheckMessage"] = store.MaintenanceMessage;
				return rst;
			});
			Open("GET", "/serverCheck", c => new JObject
			{
				["serverCheck"] = store.Maintenance,
				["beforeServerCheck"] = false,
				["serverCheckMessage"] = store.MaintenanceMessage,
			});
			Open("GET", "/metaData/hash", c => JObject.FromObject(data.Versions));
			Open("GET", "/metaData/{key}", c =>
			{
				JToken table;
				if (!data.Tables.TryGetValue(c.Arg("key"), out table))
				{
					throw new ApiError(ErrorType.UNKNOWN_ERROR, "no such table");
				}
				return table;
			});
		}
	}
}
