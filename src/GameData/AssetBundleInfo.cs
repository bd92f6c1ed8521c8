/*
 * Holds an asset bundle's id, version, URL and high/low-version flag, plus the loaded AssetBundle
 * once assigned; built from explicit values or a positional object array.
 */
using UnityEngine;

namespace GameData
{
	public class AssetBundleInfo
	{
		public string id;
		public int version;
		public string url;
		public bool hasHighLowVersions;

		public AssetBundle assetBundle;

		public AssetBundleInfo (
			string id, 
			int version, 
			string url,
			bool hasHighLowVersions) 
		{
			this.id = id;
			this.version = version;
			this.url = url;
			this.hasHighLowVersions = hasHighLowVersions;
		}

		/// <summary>
		/// Reads id, version, url and flag by index; the flag is unboxed as uint and is true only
		/// when exactly 1.
		/// </summary>
		public AssetBundleInfo(object[] data)
		{
			//id
			id = (string) GameUtils.RemoveWhiteSpaces(data[0]);
			//version
			version = (int) data[1];
			//url
			url = (string) GameUtils.RemoveWhiteSpaces(data[2]);
			// hasHighLowVersions
			hasHighLowVersions = (uint)data[3] == 1;
		}

		public object[] Data {
			get {
				return new object[]
				{
					id,
					version,
					url
				};
			}
		}
	}
}
