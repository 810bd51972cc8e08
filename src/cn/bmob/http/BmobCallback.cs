/*
 * Delegate for asynchronous results: a typed response plus a BmobException.
 */
using cn.bmob.exception;

namespace cn.bmob.http{
public delegate void BmobCallback<T> (T response, BmobException exception);
}
