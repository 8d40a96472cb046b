// Stand-in for the LitJson extras the game calls (ValueAsArray, ValueAsInt), handing on to the real LitJson 0.19.0.
using System.Collections.Generic;

namespace LitJson
{
	public static class JsonDataExtensions
	{
		public static IList<JsonData> ValueAsArray(this JsonData data)
		{
			List<JsonData> list = new List<JsonData>();
			for (int i = 0; i < data.Count; i++)
				list.Add(data[i]);
			return list;
		}

		public static int ValueAsInt(this JsonData data) => (int)data;
	}
}
