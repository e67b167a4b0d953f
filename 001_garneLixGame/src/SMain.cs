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
			V8Script script = engine.Compile(Properties.Resources.if2d);
			engine.Execute(script);
			IRWFile iRWFile = new IRWFile("Scripts.rvdata2");
			int num = iRWFile.ReadInt();
			StringBuilder stringBuilder = new StringBuilder();
			for (int k = 0; k < num; k++)
			{
				iRWFile.ReadString();
				stringBuilder.Append(new StringBuilder(iRWFile.ReadString()));
			}
			V8Script script2 = engine.Compile(stringBuilder.ToString());
			engine.Execute(script2);
			V8Script script3 = engine.Compile(garneLixGame.Properties.Resources.ui);
			engine.Execute(script3);
			V8Script script4 = engine.Compile(garneLixGame.Properties.Resources.S);
			engine.Execute(script4);
			if (IVal.Mod != null)
			{
				for (int l = 0; l < IVal.Mod.mods.Count; l++)
				{
					if (IVal.Mod.mods[l].script.list.Count <= 0)
					{
						continue;
					}
					StringBuilder stringBuilder2 = new StringBuilder();
					for (int m = 0; m < IVal.Mod.mods[l].script.list.Count; m++)
					{
						stringBuilder2.Append(IVal.Mod.mods[l].script.list[m].script);
					}
					V8Script script5 = engine.Compile(stringBuilder2.ToString());
					engine.Execute(script5);
					Console.WriteLine("[MOD] " + IVal.Text["SCRIPT_V8"] + " " + IVal.Mod.mods[l].project.name + " " + IVal.Text["SCRIPT_WORD_LOAD"]);
				}
				try
				{
					engine.Script.FINIMOD();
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
				try
				{
					engine.Script.FINI();
				}
				catch (ScriptEngineException ex2)
				{
					if (IVal.DEBUG)
					{
						Console.WriteLine("Script runtime error: " + ex2.ErrorDetails);
					}
					else
					{
						MessageBox.Show("Script error:\n" + ex2.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					STOP = true;
				}
				for (int n = 0; n < IVal.Mod.mods.Count; n++)
				{
					V8Script script6 = engine.Compile(IVal.Mod.mods[n].project.js.initJs);
					try
					{
						engine.Execute(script6);
					}
					catch (ScriptEngineException ex3)
					{
						if (IVal.DEBUG)
						{
							Console.WriteLine("Script runtime error: " + ex3.ErrorDetails);
						}
						else
						{
							MessageBox.Show("Script error:\n" + ex3.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
							Process.GetCurrentProcess().Kill();
						}
					}
				}
				logic = new Thread(updateLogic) { IsBackground = true };
				logic.Start();
				return;
			}
			try
			{
				engine.Script.FINI();
			}
			catch (ScriptEngineException ex4)
			{
				if (IVal.DEBUG)
				{
					Console.WriteLine("Script runtime error: " + ex4.ErrorDetails);
				}
				else
				{
					MessageBox.Show("Script error:\n" + ex4.ErrorDetails, IVal.Text["SCRIPT_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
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
				if (IVal.Voideo != null)
				{
					if (IVal.VoideoBitmap != null && IInput.isKeyDown(27))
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
				catch (Exception ex2)
				{
					Console.WriteLine("Undefined error: " + ex2.Message);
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
