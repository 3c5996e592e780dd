// Stand-in for OpenTK for Xamarin.Android: GL ES 1.0 (its calls draw nothing; GenTextures hands out fresh names)
// and AndroidGameView, whose own thread runs the code's load, resize, update and render frames at the rate asked.
using System;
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

	public static class GL
	{
		static int lastTexture;

		public static void GenTextures(int n, uint[] textures)
		{
			for (int i = 0; i < n; i++) textures[i] = (uint)Interlocked.Increment(ref lastTexture);
		}

		public static void Viewport(int x, int y, int width, int height) { }
		public static void MatrixMode(All mode) { }
		public static void LoadIdentity() { }
		public static void Ortho(float left, float right, float bottom, float top, float zNear, float zFar) { }
		public static void Enable(All cap) { }
		public static void Disable(All cap) { }
		public static void BlendFunc(All sfactor, All dfactor) { }
		public static void BindTexture(All target, uint texture) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void EnableClientState(All array) { }
		public static void FrontFace(All mode) { }
		public static void VertexPointer(int size, All type, int stride, float[] pointer) { }
		public static void TexCoordPointer(int size, All type, int stride, float[] pointer) { }
		public static void Translate(float x, float y, float z) { }
		public static void Scale(float x, float y, float z) { }
		public static void Rotate(float angle, float x, float y, float z) { }
		public static void Color4(float red, float green, float blue, float alpha) { }
		public static void DrawArrays(All mode, int first, int count) { }
		public static void Clear(ClearBufferMask mask) { }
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
		public void SwapBuffers() { }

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
