/*
 * Enumerates how a request ended, with None as the first value.
 */
namespace cn.bmob.http{
public enum ResponseStatus {
		None,
		Completed,
		Error,
		TimedOut,
		Aborted
	}
}
