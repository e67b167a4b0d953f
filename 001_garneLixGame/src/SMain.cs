/*
 * Hosts the game's main scene by running JavaScript in a V8 engine. init registers host types and
 * objects under fixed script names, then runs scripts in a set order: an embedded resource, the
 * code packed in Scripts.rvdata2, two more embedded resources, and any mod scripts. After that it
 * calls the script functions FINIMOD (only when mods are present) and FINI, then each mod's init
 * script. It ends by starting a background thread that runs UPLOGIC about every 17 ms, while
 * update calls UPDate once per frame. Both paths share the STOP flag: once a caught script error
 * sets it, neither calls into the script again.
 */
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using garneLixGame.js;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace garneLixGame
{
	public class SMain : SceneBase
	{
		private Random rand = new Random();

		private V8ScriptEngine engine;

		private Thread logic;

		/// <summary>
		/// Set by a caught script failure and checked by update and updateLogic before each call
		/// into the engine.
		/// </summary>
		private bool STOP = false;

		public JBitmap jbitmap;

		public JSprite jsprite;

		public JViewport jviewport;

		public JBCof jbcof;

		public JSocket jsocket;

		public JThread jthread;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void init()
		{
			IVal.SceneRect = new Rectangle(0, 0, IVal.GWidth, IVal.GHeight);
			Console.WriteLine(IVal.Text["SCRIPT_INIT"]);
			Console.WriteLine(IVal.Text["SCRIPT_UNZIP_MAIN"]);
			Console.WriteLine("");
			Console.WriteLine(IVal.Text["SCRIPT_RUN_MAIN"]);
			Console.WriteLine("");
			Console.WriteLine(IVal.Text["SCRIPT_V8"] + " engine");
			Console.WriteLine(IVal.Text["SCRIPT_V8"] + " isolate runtime");
			engine = new V8ScriptEngine(V8ScriptEngineFlags.None);
			Console.WriteLine(IVal.Text["SCRIPT_V8"] + " script engine " + IVal.Text["SCRIPT_WORD_LOAD"]);
			Console.WriteLine("");
			Console.WriteLine("");
			// Host types expose static members to scripts under these names, and the AddHostObject
			// calls below expose these particular instances; all are registered before the first
			// Execute so every script can refer to them.
			engine.AddHostType("Console", typeof(Console));
			engine.AddHostType("JFuc", typeof(JFuc));
			engine.AddHostType("IInput", typeof(IInput));
			engine.AddHostType("IAudio", typeof(IAudio));
			engine.AddHostType("IWeb", typeof(IWeb));
			engine.AddHostType("IFont", typeof(IFont));
			engine.AddHostType("IVal", typeof(IVal));
			jbitmap = new JBitmap();
			jsprite = new JSprite(this);
			jviewport = new JViewport(this);
			jbcof = new JBCof(this);
			jsocket = new JSocket(engine);
			jthread = new JThread(engine);
			engine.AddHostObject("JBitmap", jbitmap);
			engine.AddHostObject("JSprite", jsprite);
			engine.AddHostObject("JViewport", jviewport);
			engine.AddHostObject("JBCof", jbcof);
			engine.AddHostObject("JSocket", jsocket);
			engine.AddHostType("IRWFile", typeof(IRWFile));
			engine.AddHostObject("JDll", new JDll());
			engine.AddHostObject("JThread", jthread);
			// This resource runs first, so whatever it defines is in place for the packed scripts
			// that follow.
			engine.Execute(engine.Compile(Properties.Resources.if2d));
			// Scripts.rvdata2 holds a count followed by that many pairs of strings; the first
			// string of each pair is read only to move past it, and the second is appended. For a
			// count of 2, four strings are read and the code is the 2nd joined with the 4th.
			IRWFile scriptFile = new IRWFile("Scripts.rvdata2");
			int scriptCount = scriptFile.ReadInt();
			StringBuilder mainScript = new StringBuilder();
			for (int i = 0; i < scriptCount; i++)
			{
				scriptFile.ReadString();
				mainScript.Append(scriptFile.ReadString());
			}
			engine.Execute(engine.Compile(mainScript.ToString()));
			engine.Execute(engine.Compile(Properties.Resources.ui));
			engine.Execute(engine.Compile(Properties.Resources.S));
			// Each mod's script list is concatenated and run as one unit, and mods with an empty
			// list are skipped; FINIMOD and FINI then run before the mods' init scripts.
			if (IVal.Mod != null)
			{
				for (int i = 0; i < IVal.Mod.mods.Count; i++)
				{
					if (IVal.Mod.mods[i].script.list.Count <= 0)
					{
						continue;
					}
					StringBuilder modScript = new StringBuilder();
					for (int j = 0; j < IVal.Mod.mods[i].script.list.Count; j++)
					{
						modScript.Append(IVal.Mod.mods[i].script.list[j].script);
					}
					engine.Execute(engine.Compile(modScript.ToString()));
					Console.WriteLine("[MOD] " + IVal.Text["SCRIPT_V8"] + " " + IVal.Mod.mods[i].project.name + " " + IVal.Text["SCRIPT_WORD_LOAD"]);
				}
				try
				{
					engine.Script.FINIMOD();
				}
				catch (ScriptEngineException ex)
				{
					// In debug mode the error is only printed and loading continues; otherwise the
					// message is shown and the process is killed.
					if (IVal.DEBUG)
					{
						Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
					}
					else
					{
						MessageBox.Show("Script error:\n" + ex.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					STOP = true;
				}
				try
				{
					engine.Script.FINI();
				}
				catch (ScriptEngineException ex)
				{
					if (IVal.DEBUG)
					{
						Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
					}
					else
					{
						MessageBox.Show("Script error:\n" + ex.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					STOP = true;
				}
				for (int i = 0; i < IVal.Mod.mods.Count; i++)
				{
					// A failing init script does not set STOP, so the remaining mods' init scripts
					// still run.
					V8Script initScript = engine.Compile(IVal.Mod.mods[i].project.js.initJs);
					try
					{
						engine.Execute(initScript);
					}
					catch (ScriptEngineException ex)
					{
						if (IVal.DEBUG)
						{
							Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
						}
						else
						{
							MessageBox.Show("Script error:\n" + ex.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
							Process.GetCurrentProcess().Kill();
						}
					}
				}
				// IsBackground keeps this loop from holding the process open once the foreground
				// threads end.
				logic = new Thread(updateLogic) { IsBackground = true };
				logic.Start();
				return;
			}
			try
			{
				engine.Script.FINI();
			}
			catch (ScriptEngineException ex)
			{
				if (IVal.DEBUG)
				{
					Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
				}
				else
				{
					MessageBox.Show("Script error:\n" + ex.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
					Process.GetCurrentProcess().Kill();
				}
				STOP = true;
			}
			logic = new Thread(updateLogic) { IsBackground = true };
			logic.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void update()
		{
			if (STOP)
			{
				return;
			}
			try
			{
				// While a video is active the script update is skipped; Escape ends the video by
				// stopping capture and calling JFuc.VoideoSound_MediaEnded with null arguments.
				if (IVal.Voideo != null)
				{
					if (IVal.VoideoBitmap != null && IInput.isKeyDown((int)Keys.Escape))
					{
						IVal.VideoCapture.Stop();
						JFuc.VoideoSound_MediaEnded(null, null);
					}
				}
				else
				{
					engine.Script.UPDate();
				}
			}
			catch (ScriptEngineException ex)
			{
				engine.GetStackTrace();
				if (IVal.DEBUG)
				{
					Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
				}
				else
				{
					MessageBox.Show("Script error:\n" + ex.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
					Process.GetCurrentProcess().Kill();
				}
				STOP = true;
			}
		}

		/// <summary>
		/// Returns the milliseconds between d and 1970-01-01 00:00. The subtraction ignores
		/// DateTime.Kind, so a local time gives a local-based count; for 1970-01-01 00:00:01 the
		/// result is 1000.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetTimestamp(DateTime d)
		{
			return (d - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void updateLogic()
		{
			while (true)
			{
				// Sleeping before the check gives at most about 58 calls a second. Any exception,
				// not only a script one, sets STOP and ends the loop.
				Thread.Sleep(17);
				if (STOP)
				{
					break;
				}
				try
				{
					engine.Execute("UPLOGIC();");
				}
				catch (ScriptEngineException ex)
				{
					engine.GetStackTrace();
					Console.WriteLine("Script runtime error: " + ex.ErrorDetails);
					STOP = true;
				}
				catch (Exception ex)
				{
					Console.WriteLine("Undefined error: " + ex.Message);
					STOP = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void dispose()
		{
		}
	}
}
