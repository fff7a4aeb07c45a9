/*
 * Defines console debug commands. A base class holds an id, a description and a usage format.
 * Three subclasses each wrap a delegate that takes zero, one or two typed arguments, and Invoke
 * runs that delegate. A caller must know a command's concrete type to pass the right arguments.
 */
using UnityEngine;
using System;

public class DebugCommandBase
{
	public string Id { get; }
	public string Description { get; }
	public string Format { get; }

	public DebugCommandBase(string id, string description, string format)
	{
		Id = id;
		Description = description;
		Format = format;
	}
}

public class DebugCommand : DebugCommandBase
{
	/// <summary>
	/// The delegate is stored as given, and calling Invoke on a null delegate throws.
	/// </summary>
	private Action _command;

	public DebugCommand(string id, string description, string format, Action command) : base(id, description, format)
	{
		_command = command;
	}

	public void Invoke()
	{
		_command.Invoke();
	}
}

public class DebugCommand<T> : DebugCommandBase
{
	private Action<T> _command;

	public DebugCommand(string id, string description, string format, Action<T> command) : base(id, description, format)
	{
		_command = command;
	}

	public void Invoke(T value)
	{
		_command.Invoke(value);
	}
}

public class DebugCommand<T, U> : DebugCommandBase
{
	private Action<T, U> _command;

	public DebugCommand(string id, string description, string format, Action<T, U> command) : base(id, description, format)
	{
		_command = command;
	}

	public void Invoke(T value1, U value2)
	{
		_command.Invoke(value1, value2);
	}
}
