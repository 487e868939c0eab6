using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a fresh run of the start: xunit calls it in the default load context, and RunFresh runs it again
// in a new one, where every static of the game and the engine begins anew; PlayerPrefs go to a new file.
public abstract class GameTest : IDisposable
{
	static bool isolated = AssemblyLoadContext.GetLoadContext(typeof(GameTest).Assembly) != AssemblyLoadContext.Default;
	StringWriter log = new StringWriter();
	TextWriter console;
	string prefs;

	class FreshContext : AssemblyLoadContext
	{
		public FreshContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			bool ours = name.Name == "Game" || name.Name == "Stubs" || name.Name == "Example";
			return ours ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	protected GameTest()
	{
		if (!isolated)
			return;
		PlayerPrefs.path = prefs = Path.GetTempFileName();
		console = Console.Out;
		Console.SetOut(log);
		Program.Start();
	}

	// True in the default context, once the test has run in a fresh one.
	protected bool RunFresh([CallerMemberName] string test = null)
	{
		if (isolated)
			return false;
		FreshContext context = new FreshContext();
		try
		{
			Type type = context.LoadFromAssemblyPath(GetType().Assembly.Location).GetType(GetType().FullName);
			IDisposable instance = (IDisposable)Activator.CreateInstance(type);
			try
			{
				type.GetMethod(test).Invoke(instance, null);
			}
			finally
			{
				instance.Dispose();
			}
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			context.Unload();
		}
		return true;
	}

	public void Dispose()
	{
		if (!isolated)
			return;
		Console.SetOut(console);
		File.Delete(prefs);
		Assert.Empty(Player.errors);
	}

	protected string Log
	{
		get { return log.ToString(); }
	}

	protected void Run(string commands)
	{
		foreach (string line in commands.Split('\n'))
			Program.Run(line);
	}

	// The log written by the commands alone.
	protected string LogOf(string commands)
	{
		int start = log.ToString().Length;
		Run(commands);
		return log.ToString().Substring(start);
	}

	protected static GameObject Active(string path)
	{
		int slash = path.IndexOf('/');
		GameObject found = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
		if (found != null && slash >= 0)
			found = found.transform.Find(path.Substring(slash + 1))?.gameObject;
		return found != null && found.activeInHierarchy ? found : null;
	}

	protected static string Text(string path)
	{
		return Active(path).GetComponent<exSpriteFont>().text;
	}

	// On screen: within the main camera's view.
	protected static bool Shown(string path)
	{
		Vector3 at = Active(path).transform.position - Camera.main.transform.position;
		return Math.Abs(at.x) < Screen.width / 2 && Math.Abs(at.y) < Screen.height / 2;
	}

	protected static Bridge Bridge
	{
		get { return Globals.engine.bridge; }
	}

	protected void OpenLevel(int level, string mode = "normalModeButton")
	{
		Run("wait 1\ntap MainMenu/WorldMenu/world1\nwait 1\ntap MenuManager/modeMenu/" + mode + "\nwait 1\ntap Level" + level + "\nwait 1");
	}

	// Drags each girder of a bridge in its save form, in order.
	protected void Build(string saved)
	{
		foreach (string girder in saved.Split(';'))
			Run("drag " + string.Join(" ", girder.Split(',').Take(4)));
	}

	protected void TestRun(float seconds)
	{
		Run("tap GUI/runTestBS\nwait " + seconds);
	}

	protected static string Deck = HintHelper.BEST_SOLUTION_STEPS[0];
	protected static string Best = string.Join(";", HintHelper.BEST_SOLUTION_STEPS);
	protected const string Extreme = HintHelper.EXTREME_SOLUTION;
}
