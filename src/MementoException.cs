/*
 * Exception type whose two constructors simply forward to System.Exception.
 */
using System;

/// <summary>
/// メメント特有の独自例外集
/// </summary>
public class MementoException : Exception
{
	public MementoException( string msg ) : base( msg )
	{}

	public MementoException() : base()
	{}
}
