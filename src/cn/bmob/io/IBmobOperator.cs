/*
 * Contract for chainable column updates. Each method returns the operator, so increments, list
 * additions, unique additions, removals and relation changes can be combined. The relation methods
 * accept only BmobTable types.
 */
using System.Collections.Generic;
namespace cn.bmob.io {
public interface IBmobOperator {
		IBmobOperator Increment(string column);

		IBmobOperator Increment(string column, int amount);

		IBmobOperator Add<T>(string column, List<T> values);

		IBmobOperator AddUnique<T>(string column, List<T> values);

		IBmobOperator Remove<T>(string column, List<T> values);

		IBmobOperator AddRelation<T>(string column,BmobRelation<T> values) where T : BmobTable;

		IBmobOperator RemoveRelation<T>(string column, BmobRelation<T> values) where T : BmobTable;
	}
}
