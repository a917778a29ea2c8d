namespace MsgPack.Compiler
{
	/// <summary>
	///   Represents the variable types.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///   Local variable which is declared on the generating method.
		/// </summary>
		Local,
		/// <summary>
		///   Argument variable.
		/// </summary>
		Arg
	}
}
