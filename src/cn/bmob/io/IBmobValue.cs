/*
 * Value wrappers: a setter taking any object, plus a typed getter.
 */
namespace cn.bmob.io
{
public interface IBmobValue {
		void Set(object data);
	}

	public interface IBmobValue<T> : IBmobValue {
		T Get();
	}
}
