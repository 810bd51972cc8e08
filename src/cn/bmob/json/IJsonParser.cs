/*
 * Contract for JSON conversion: objects to raw, debug or normal strings, and back again.
 */
namespace cn.bmob.json {
public interface IJsonParser
	{
		string ToRawString(object data);

		string ToDebugJsonString(object data);

		T ToObject<T>(string json);

		string ToJsonString(object data);

		object ToObject(string json);
	}
}
