// Stand-in for OpenTK for Xamarin.Android: GL ES 1.0 (its calls draw nothing but are recorded per frame; GenTextures hands
// out fresh names) and AndroidGameView, whose own thread runs the code's load, resize, update and render frames at the rate asked.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace OpenTK
{
	public class FrameEventArgs : EventArgs
	{
		public double Time { get; private set; }
		public FrameEventArgs(double time) { Time = time; }
	}
}

namespace OpenTK.Graphics
{
	public struct ColorFormat
	{
		public static readonly ColorFormat Empty = new ColorFormat();
	}
}

namespace OpenTK.Graphics.ES10
{
	public enum All
	{
		One = 1, TriangleStrip = 5, Cw = 0x0900, Lighting = 0x0B50, DepthTest = 0x0B71, Dither = 0x0BD0, Blend = 0x0BE2,
		Texture2D = 0x0DE1, Float = 0x1406, Modelview = 0x1700, Projection = 0x1701, Rgba = 0x1908, Modulate = 0x2100,
		TextureEnvMode = 0x2200, TextureEnv = 0x2300, Linear = 0x2601, TextureMagFilter = 0x2800, TextureMinFilter = 0x2801,
		SrcAlpha = 0x0302, OneMinusSrcAlpha = 0x0303, VertexArray = 0x8074, TextureCoordArray = 0x8078
	}

	[Flags]
	public enum ClearBufferMask { ColorBufferBit = 0x4000 }

	// Draws nothing, but records each frame (from Clear on): every DrawArrays as the name of the bound texture (the file
	// of the bitmap uploaded to it) and the box where the projection and modelview matrices (their 2-D part: Ortho,
	// Translate, Scale, Rotate about z) put its vertices in the viewport, in pixels from the top left.
	public static class GL
	{
		struct M
		{
			public float A, B, C, D, E, F; // x' = A x + C y + E, y' = B x + D y + F
			public static readonly M Identity = new M { A = 1, D = 1 };
			public static M operator *(M m, M n)
			{
				return new M { A = m.A * n.A + m.C * n.B, B = m.B * n.A + m.D * n.B, C = m.A * n.C + m.C * n.D, D = m.B * n.C + m.D * n.D,
					E = m.A * n.E + m.C * n.F + m.E, F = m.B * n.E + m.D * n.F + m.F };
			}
		}

		// A GL context is current on one thread: each thread that draws has its own state.
		class Context
		{
			public int VertexSize;
			public uint Bound;
			public bool Projecting;
			public float[] Vertices;
			public readonly int[] Viewport = new int[4];
			public M Projection = M.Identity, Modelview = M.Identity;
			public readonly Stack<M> Pushed = new Stack<M>();
			public readonly Dictionary<uint, string> Names = new Dictionary<uint, string>();
			public readonly List<string> Frame = new List<string>();
		}
		[ThreadStatic] static Context current;
		static Context C { get { return current ?? (current = new Context()); } }
		static int lastTexture;
		internal static List<string> Frame { get { return C.Frame; } }

		static GL()
		{
			Android.Opengl.GLUtils.Uploaded += b => C.Names[C.Bound] = System.IO.Path.GetFileNameWithoutExtension(b.Source);
		}

		public static void GenTextures(int n, uint[] textures)
		{
			for (int i = 0; i < n; i++) textures[i] = (uint)Interlocked.Increment(ref lastTexture);
		}

		public static void Viewport(int x, int y, int width, int height) { C.Viewport[0] = x; C.Viewport[1] = y; C.Viewport[2] = width; C.Viewport[3] = height; }
		public static void MatrixMode(All mode) { C.Projecting = mode == All.Projection; }
		public static void LoadIdentity() { Set(M.Identity); }
		static void Set(M m) { if (C.Projecting) C.Projection = m; else C.Modelview = m; }
		static void Apply(M m) { Set((C.Projecting ? C.Projection : C.Modelview) * m); }
		public static void Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Apply(new M { A = 2 / (right - left), D = 2 / (top - bottom), E = -(right + left) / (right - left), F = -(top + bottom) / (top - bottom) });
		}
		public static void Enable(All cap) { }
		public static void Disable(All cap) { }
		public static void BlendFunc(All sfactor, All dfactor) { }
		public static void BindTexture(All target, uint texture) { C.Bound = texture; }
		public static void PushMatrix() { C.Pushed.Push(C.Projecting ? C.Projection : C.Modelview); }
		public static void PopMatrix() { Set(C.Pushed.Pop()); }
		public static void EnableClientState(All array) { }
		public static void FrontFace(All mode) { }
		public static void VertexPointer(int size, All type, int stride, float[] pointer) { C.VertexSize = size; C.Vertices = pointer; }
		public static void TexCoordPointer(int size, All type, int stride, float[] pointer) { }
		public static void Translate(float x, float y, float z) { Apply(new M { A = 1, D = 1, E = x, F = y }); }
		public static void Scale(float x, float y, float z) { Apply(new M { A = x, D = y }); }
		public static void Rotate(float angle, float x, float y, float z)
		{
			double r = angle * Math.PI / 180 * Math.Sign(z);
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			Apply(new M { A = c, B = s, C = -s, D = c });
		}
		public static void Color4(float red, float green, float blue, float alpha) { }
		public static void DrawArrays(All mode, int first, int count)
		{
			Context g = C;
			if (g.Vertices == null) return;
			M m = g.Projection * g.Modelview;
			int[] v = g.Viewport;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = first; i < first + count; i++)
			{
				float x = g.Vertices[i * g.VertexSize], y = g.Vertices[i * g.VertexSize + 1];
				float wx = v[0] + (m.A * x + m.C * y + m.E + 1) / 2 * v[2], wy = v[1] + (m.B * x + m.D * y + m.F + 1) / 2 * v[3];
				x0 = Math.Min(x0, wx); x1 = Math.Max(x1, wx); y0 = Math.Min(y0, wy); y1 = Math.Max(y1, wy);
			}
			string name;
			if (!g.Names.TryGetValue(g.Bound, out name)) name = "texture " + g.Bound;
			g.Frame.Add(name + " @" + Math.Round(x0) + "," + Math.Round(v[1] + v[3] - y1) + " " + Math.Round(x1 - x0) + "x" + Math.Round(y1 - y0));
		}
		public static void Clear(ClearBufferMask mask) { C.Frame.Clear(); }
		public static void TexParameter(All target, All pname, int param) { }
		public static void TexEnv(All target, All pname, int param) { }
	}
}

namespace OpenTK.Platform.Android
{
	public class AndroidGraphicsMode
	{
		public AndroidGraphicsMode(OpenTK.Graphics.ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo) { }
	}

	// The GL work runs on the view's own thread, as on Android: once the view first gets a size the thread creates the
	// frame buffer and calls OnLoad, then, while Run's loop is on, calls OnResize after size changes and the update and
	// render frames at the rate asked, until Stop.
	public class AndroidGameView : View
	{
		Thread thread;
		volatile bool stopped, paused, resized;
		volatile int period = -1;

		public AndroidGameView(Context context, IAttributeSet attrs) : base(context) { }
		public AndroidGameView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public AndroidGraphicsMode GraphicsMode { get; set; }

		protected virtual void CreateFrameBuffer() { }
		protected virtual void DestroyFrameBuffer() { }
		protected virtual void OnLoad(EventArgs e) { }
		protected virtual void OnResize(EventArgs e) { }
		protected virtual void OnUpdateFrame(FrameEventArgs e) { }
		protected virtual void OnRenderFrame(FrameEventArgs e) { }

		public void MakeCurrent() { }
		// The frame drawn is shown as the view's content description.
		public void SwapBuffers() { ContentDescription = string.Join("; ", OpenTK.Graphics.ES10.GL.Frame); }

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			resized = true;
			if (thread != null || stopped || w <= 0 || h <= 0) return;
			thread = new Thread(Loop) { IsBackground = true, Name = "GL" };
			thread.Start();
		}

		void Loop()
		{
			CreateFrameBuffer();
			OnLoad(EventArgs.Empty);
			DateTime last = DateTime.Now;
			while (!stopped)
			{
				DateTime now = DateTime.Now;
				if (resized) { resized = false; OnResize(EventArgs.Empty); }
				if (period >= 0 && !paused)
				{
					double time = (now - last).TotalSeconds;
					OnUpdateFrame(new FrameEventArgs(time));
					OnRenderFrame(new FrameEventArgs(time));
				}
				last = now;
				Thread.Sleep(Math.Max(1, (period < 0 ? 40 : period) - (int)(DateTime.Now - now).TotalMilliseconds));
			}
			DestroyFrameBuffer();
		}

		// Turns the frame loop on at updatesPerSecond frames a second.
		public void Run(double updatesPerSecond) { period = (int)(1000 / updatesPerSecond); }

		public virtual void Pause() { paused = true; }
		public virtual void Resume() { paused = false; }

		public void Stop()
		{
			stopped = true;
			if (thread != null && thread != Thread.CurrentThread) thread.Join();
		}
	}
}
