using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and records what is logged.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly List<(string text, LogType type)> Logs = new List<(string, LogType)>();

	protected EngineTest()
	{
		Host.Reset();
		Application.RegisterLogCallback((text, stack, type) => Logs.Add((text, type)));
	}

	public virtual void Dispose()
	{
		Application.RegisterLogCallback(null);
		Host.Reset();
	}
}
