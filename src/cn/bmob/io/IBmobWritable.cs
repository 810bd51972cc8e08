/*
 * Contract for types that read from BmobInput, write to BmobOutput and name their type.
 */
namespace cn.bmob.io
{
public interface IBmobWritable {
		void readFields(BmobInput input);

		void write(BmobOutput output, bool all);

		string _type{ get; }

	}
}
