/*
 * Lists the platforms the SDK can target, Unity among them.
 */
namespace cn.bmob.config
{
public enum SDKTarget
	{
		WindowsDesktop,
		WindowsPhone,
		Windows81,
		Unity
	}
}
