using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;


namespace SimpleJson
{
	[GeneratedCode("simple-json", "1.0.0")]
	public interface IJsonSerializerStrategy
	{
		bool TrySerializeNonPrimitiveObject(object input, out object output);
		object DeserializeObject(object value, Type type);
	}
}

namespace System
{
	public delegate TResult Func<T1, T2, T3, T4, T5, T6, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
}
