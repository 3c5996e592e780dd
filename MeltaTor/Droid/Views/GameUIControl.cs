/*
 * Draws a tile board game with OpenGL ES 1.0 and turns touches into board clicks and tool drags.
 * The host registers a GameController first, because its Model provides the board size and tiles,
 * and calls LoadBitmaps to decode every image into the Bitmaps dictionary. On the first frame,
 * GameDraw calls InitGLContext, which uploads each image as a texture into `textures` and then
 * frees the images. After that, each frame draws the base, the board, every tile flagged Inv and
 * either a playing bomb or spray animation or the dragged tool icon. Positions are worked out in
 * pixels with a top-left origin, and DrawBitmap maps them into the -1..1 projection set up in
 * SetupViewAndRunLoop. Touch handling and drawing share the drag offset and the tile size computed
 * in OnResize.
 */
using System;
using OpenTK.Platform.Android;
using MonoCross.Navigation;
using MeltaTor.Controllers;
using System.Collections.Generic;
using Android.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.ES10;
using MeltaTor.Droid.UILib;
using System.Drawing;


namespace MeltaTor.Droid.Views
{
	public class GameUIControl : AndroidGameView
	{
        /// <summary>
        /// GL texture name plus the source image size in pixels, kept per bitmap key after upload.
        /// </summary>
        public class BitmapTexture
        {
            public uint textureId;
            public float width;
            public float height;
        }

		/// <summary>
		/// Pixel offset of the board from the top-left corner; OnResize sets the y margin from the
		/// screen scale.
		/// </summary>
		int margin_x = 0;
		int margin_y = 0;
		/// <summary>
		/// Pixel size of one board cell, recomputed in OnResize; the 64 values apply only until a
		/// model is registered and a resize happens.
		/// </summary>
		int tile_x = 64;
		int tile_y = 64;
		/// <summary>
		/// Top-left pixel position of the dragged tool icon, clamped in OnTouchEvent and used to
		/// choose the target tile.
		/// </summary>
		int dragOffsetX;
		int dragOffsetY;
		/// <summary>
		/// Decoded images by key; emptied by ReleasBitmaps once their textures have been uploaded.
		/// </summary>
		public Dictionary<string, UIImage> Bitmaps=new Dictionary<string, UIImage>();
		private uint itemList;
        private Dictionary<string, BitmapTexture> textures;
		int[] textureID = new int[1];
		
		int viewportWidth;
		int viewportHeight;
		bool bitmapsLoaded=false;
		float boardX;
		float boardY;

		/// <summary>
		/// Texture coordinates for the four strip corners, in the same order as square_vertices.
		/// </summary>
		float[] uv = { 
            0.0f, 1.0f,
            0.0f, 0.0f,
            1.0f, 1.0f,
		    1.0f, 0.0f
        };
		
		/// <summary>
		/// Unit quad spanning -1..1 as a triangle strip; DrawBitmap scales and moves it to each
		/// rectangle.
		/// </summary>
		float[] square_vertices = { 
            -1.0f, -1.0f,
            1.0f, -1.0f,
            -1.0f, 1.0f,
		    1.0f, 1.0f
        };
		GameController controller;
		GameState model;
		/// <summary>
		/// Tool size as a fraction of the view: the bomb covers half the width and height, the
		/// spray a third.
		/// </summary>
		int bombWidthFraction = 2;
		int bombHeightFraction = 2;
		int sprayWidthFraction = 3;
		int sprayHeightFraction = 3;
		
		System.Drawing.PointF Location;
		System.Drawing.PointF LocationStart;
		/// <summary>
		/// Frames left in the current bomb or spray animation; 0 means no animation is playing.
		/// </summary>
		int bombFrame = 0;
		int bombCenterX;
		int bombCenterY;
		int bombColor;
		/// <summary>
		/// Which animation bombFrame counts down: 1 for bomb, 2 for spray.
		/// </summary>
		int usetool = 0;
		int sprayCenterX;
		int sprayCenterY;
		/// <summary>
		/// Set once the textures have been uploaded; until then every GameDraw call retries
		/// InitGLContext and resets the drag offset.
		/// </summary>
		bool initialized = false;

		private void Init()
		{
		}

		public GameUIControl (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			:base(handle, transfer)
		{
			Init();
		}

		public GameUIControl (Android.Content.Context context, Android.Util.IAttributeSet attrs)
			:base (context, attrs)
		{
			Init();
		}

		/// <summary>
		/// First tries the default graphics mode, then a low mode with an empty color format and no
		/// depth, stencil or samples. It throws only if both attempts fail.
		/// </summary>
		protected override void CreateFrameBuffer ()
		{
			Utility.AddToTextLog("*********** CreateFrameBuffer");

			try
			{
				base.CreateFrameBuffer ();
				return;
			}
			catch (Exception ex)
			{
				Android.Util.Log.Verbose ("CreateFrameBuffer", "{0}", ex);
			}

			try
			{
				Android.Util.Log.Verbose ("CreateFrameBuffer", "Loading with custom Android settings (low mode)");
                base.GraphicsMode = new AndroidGraphicsMode(OpenTK.Graphics.ColorFormat.Empty, 0, 0, 0, 0, false);
				base.CreateFrameBuffer ();
				return;
			}
			catch (Exception ex)
			{
				Android.Util.Log.Verbose ("CreateFrameBuffer", "{0}", ex);
			}

			throw new Exception ("Can't load egl, aborting");
			
		}


		protected override void OnLoad(EventArgs e)
		{
			Utility.AddToTextLog("*********** Onload");

			base.OnLoad(e);

			// setup the view
			this.SetupViewAndRunLoop();
		}

		/// <summary>
		/// Must run with the GL context current; it fixes the projection that DrawBitmap's
		/// coordinate conversion relies on.
		/// </summary>
		public void SetupViewAndRunLoop()
		{
			Utility.AddToTextLog("*********** SetupViewAndRunLoop");

			// Modify projection so that we have an orthogonal
			// perspective of the scene.
			OpenTK.Graphics.ES10.GL.Viewport(0, 0, Width, Height);
			OpenTK.Graphics.ES10.GL.MatrixMode(OpenTK.Graphics.ES10.All.Projection);
			OpenTK.Graphics.ES10.GL.LoadIdentity();
			// DrawBitmap places its quads in -1..1 view coordinates.
			OpenTK.Graphics.ES10.GL.Ortho(-1, 1, -1, 1, -100.0f, 100.0f);
			// switch back to the model view mode
			OpenTK.Graphics.ES10.GL.MatrixMode(OpenTK.Graphics.ES10.All.Modelview);
			OpenTK.Graphics.ES10.GL.LoadIdentity();
			
			this.KeepScreenOn = true;
			// run the animation loop
            this.Run(25.0);
		}

		public override void Resume ()
		{
			base.Resume ();
		}
		
		/// <summary>
		/// Cell size uses integer division, for example a 480-pixel-wide view with 8 columns gives
		/// tile_x = 60. Without a registered model the sizes stay unchanged and nothing is drawn.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			Utility.AddToTextLog("*********** OnResize");
			viewportHeight = Height;
			viewportWidth = Width;
			if(null != model)
			{
                this.margin_x = 0;
                this.margin_y = (int) (UIView.ScreenKx * 5);
                tile_x = (viewportWidth - this.margin_x) / model.BXSize;
			    tile_y = (viewportHeight - this.margin_y) / model.BYSize;
				// Redraws right away so the new size shows without waiting for the next loop tick.
				MakeCurrent();
				GameDraw();
			}
		}

		/// <summary>
		/// Called after the textures exist, so the decoded images are no longer needed; clearing
		/// the dictionary also lets LoadBitmaps load them again.
		/// </summary>
		public void ReleasBitmaps()
		{
			Utility.AddToTextLog("*********** ReleasBitmaps");
			bitmapsLoaded = false;
			foreach (KeyValuePair<string, UIImage> entry in Bitmaps)
			{
				entry.Value.Dispose();
			}
        	Bitmaps.Clear();
		}
        public void LoadBitmaps()
        {
			Utility.AddToTextLog("*********** LoadBitmaps");

            // Skips reloading when images are still held, for example on a second call before the
            // textures have been uploaded.
            if(Bitmaps!=null && Bitmaps.Count>0) {
                bitmapsLoaded = true;
                return;
            }
			MeltaTor.Droid.UILib.UIImage img;
            string prefix = "GameImages/";
             img = UIImage.FromFile(prefix+"board.png");
            Bitmaps.Add("board_back", img);


    
            img = UIImage.FromFile(prefix+"base.png");
            Bitmaps.Add("base", img);
            
            img = UIImage.FromFile(prefix+"drag_bomb.png");
            Bitmaps.Add("drag_bomb", img);

            img = UIImage.FromFile(prefix+"drag_spray.png");
            Bitmaps.Add("drag_spray", img);


            img = UIImage.FromFile(prefix+"shadow.png");
            Bitmaps.Add("shadow", img);

            img = UIImage.FromFile(prefix+"track_up.png");
            Bitmaps.Add(((int)GameState.Tool.TrackUp).ToString(), img);

            img = UIImage.FromFile(prefix+"track_left.png");
            Bitmaps.Add(((int)GameState.Tool.TrackLeft).ToString(), img);

            img = UIImage.FromFile(prefix+"track_down.png");
            Bitmaps.Add(((int)GameState.Tool.TrackDown).ToString(), img);

            img = UIImage.FromFile(prefix+"track_right.png");
            Bitmaps.Add(((int)GameState.Tool.TrackRight).ToString(), img);

            // Each of the 7 balls gets keys prefixed "ball_": 101-116 from its own frames, 201-205
            // and 301-305 from the a and d images that all balls share, and n_1 to n_3 and e_1.
            for (int ball = 1; ball < 8; ball++)
            {
                string kb = ball.ToString() + "_";
                for (int i = 0; i <= 15; i++)
                {

                    img = UIImage.FromFile(prefix + ball + "_b_" + i + ".png");
                    // Dictionary.Add throws on a duplicate key, so every key built here must be
                    // unique.
                    Bitmaps.Add(kb + (101 + i).ToString(), img);
                }


                for (int i = 0; i <= 4; i++)
                {
                    img = UIImage.FromFile(prefix + "a" + (i + 1) + ".png");
                    Bitmaps.Add(kb + (201 + i).ToString(), img);
                }

                for (int i = 0; i <= 4; i++)
                {
                    img = UIImage.FromFile(prefix + "d" + (i + 1) + ".png");
                    Bitmaps.Add(kb + (301 + i).ToString(), img);
                }

                img = UIImage.FromFile(prefix + ball + "_n_1.png");
                Bitmaps.Add(kb + "n_1", img);

                img = UIImage.FromFile(prefix + ball + "_n_2.png");
                Bitmaps.Add(kb + "n_2", img);

                img = UIImage.FromFile(prefix + ball + "_n_3.png");
                Bitmaps.Add(kb + "n_3", img);

                img = UIImage.FromFile(prefix + ball + "_e_1.png");
                Bitmaps.Add(kb + "e_1", img);
            }

            // Makes keys bomb1 to bomb12, each image under two consecutive keys: bomb12 and bomb11
            // hold boom1, and bomb2 and bomb1 hold boom6. Playback counts down from 12, so boom1
            // shows first and each image lasts two frames.
            int b = 6;
            int bc = 1;
            while(b > 0)
            {
                img = UIImage.FromFile(prefix + "bomb/boom" + b + ".png");
                Bitmaps.Add("bomb" + (bc * 2 - 1), img);
                Bitmaps.Add("bomb" + (bc * 2), img);
                b--;
                bc++;
            }

            // Same scheme for the spray: spray24 and spray23 hold spray1.png, and spray2 and
            // spray1 hold spray12.png, for a 24-frame countdown.
            int s = 12;
            int sc = 1;
            while(s > 0)
            {
                img = UIImage.FromFile(prefix + "spray/spray" + s + ".png");
                Bitmaps.Add("spray" + (sc * 2 - 1), img);
                Bitmaps.Add("spray" + (sc * 2), img);
                s--;
                sc++;
            }

			bitmapsLoaded = true;
            System.Console.WriteLine("BItmaps loaded");
        }

        /// <summary>
        /// Uploads the bitmap with the current GL context and records the texture under the same
        /// key DrawBitmap will look up.
        /// </summary>
        private uint RegisterBitmap(string key, Android.Graphics.Bitmap bmp, float bmpWidth, float bmpHeight)
        {
            uint id = CreateTexture(bmp);
            BitmapTexture tex = new BitmapTexture()
            {
                width = bmpWidth,
                height = bmpHeight,
                textureId = id
            };
            textures.Add(key, tex);
			return id;
        }
		
		/// <summary>
		/// Must be called before drawing or touch handling can work, because both read the
		/// controller and its model.
		/// </summary>
		public void RegisterController(GameController c)
		{
			controller = c;
			model = c.Model;
		}

		protected override void DestroyFrameBuffer ()
		{
			Utility.AddToTextLog("*********** DestroyFrameBuffer");
			base.DestroyFrameBuffer ();
		}

		/// <summary>
		/// Runs only on the GL thread with a current context, because it creates textures. If
		/// LoadBitmaps has not run yet, nothing is uploaded and `initialized` stays false, so
		/// GameDraw calls this again on the next frame.
		/// </summary>
		protected void InitGLContext()
		{
			Utility.AddToTextLog("*********** InitGLContext");

			OpenTK.Graphics.ES10.GL.Enable(OpenTK.Graphics.ES10.All.Blend);
			OpenTK.Graphics.ES10.GL.Enable(OpenTK.Graphics.ES10.All.Texture2D);
			OpenTK.Graphics.ES10.GL.Disable(OpenTK.Graphics.ES10.All.Dither);
			OpenTK.Graphics.ES10.GL.Disable(OpenTK.Graphics.ES10.All.DepthTest);
			OpenTK.Graphics.ES10.GL.Disable(OpenTK.Graphics.ES10.All.Lighting);
			OpenTK.Graphics.ES10.GL.BlendFunc(OpenTK.Graphics.ES10.All.SrcAlpha, OpenTK.Graphics.ES10.All.OneMinusSrcAlpha);

            if (bitmapsLoaded)
            {
                // The textures are uploaded once; later calls only reapply the GL state above.
                if (textures == null || textures.Count == 0)
                {
                    textures = new Dictionary<string, BitmapTexture>();
                    foreach (KeyValuePair<string, UIImage> entry in Bitmaps)
                    {
                        RegisterBitmap(entry.Key, entry.Value.GetBitmap(), entry.Value.Width, entry.Value.Height);
                    }
                    System.Console.WriteLine("BItmaps registered");
                    initialized = true;
                    ReleasBitmaps();
                }
            }
		}
		
		/// <summary>
		/// Keys with no texture are skipped without drawing anything. The pixel rectangle becomes a
		/// centre in -1..1 space, for example on a 480x800 view the rectangle (0,0,480,800) gives
		/// xLoc = (-480+0+480)/480 = 0 and yLoc = 0 with scale 1, filling the screen.
		/// </summary>
		private void DrawBitmap(string key, RectangleF rect)
		{
			if (textures.ContainsKey (key)) 
			{
				OpenTK.Graphics.ES10.GL.BindTexture (OpenTK.Graphics.ES10.All.Texture2D, textures [key].textureId);
				OpenTK.Graphics.ES10.GL.PushMatrix ();
                OpenTK.Graphics.ES10.GL.EnableClientState(OpenTK.Graphics.ES10.All.VertexArray);
                OpenTK.Graphics.ES10.GL.EnableClientState(OpenTK.Graphics.ES10.All.TextureCoordArray);
                OpenTK.Graphics.ES10.GL.FrontFace(OpenTK.Graphics.ES10.All.Cw);
                OpenTK.Graphics.ES10.GL.VertexPointer(2, OpenTK.Graphics.ES10.All.Float, 0, square_vertices);
	            OpenTK.Graphics.ES10.GL.TexCoordPointer(2, OpenTK.Graphics.ES10.All.Float, 0, uv);
				// Centre x in clip space: (2x + w)/boardX - 1. The y value is mirrored because
				// pixel y grows downward while GL y grows upward.
				float xLoc = (-boardX + 2 * rect.X + rect.Width) / boardX;
				float yLoc = (boardY - 2 * rect.Y - rect.Height) / boardY;
                OpenTK.Graphics.ES10.GL.Translate(xLoc, yLoc, 0);
				// A negative y scale flips the quad vertically. Together with the -90 degree z
				// rotation, applied to the vertices before the scale, this sets how the texture is
				// oriented on screen.
				OpenTK.Graphics.ES10.GL.Scale(rect.Width / boardX, -rect.Height / boardY, 0f);
				OpenTK.Graphics.ES10.GL.Rotate(-90f, 0f, 0f, 1f);
                // With Modulate set in CreateTexture, a white opaque color leaves the texture
                // colors unchanged.
                OpenTK.Graphics.ES10.GL.Color4(1f, 1f, 1f, 1f);
                OpenTK.Graphics.ES10.GL.DrawArrays(OpenTK.Graphics.ES10.All.TriangleStrip, 0, 4);
                OpenTK.Graphics.ES10.GL.PopMatrix();
			}
		}
		
		/// <summary>
		/// Outside drag mode, a tap becomes a tile click, for example x = 130 with tile_x = 60 and
		/// margin_x = 0 gives column 2. In drag mode, movement shifts the tool icon instead.
		/// </summary>
		public override bool OnTouchEvent(Android.Views.MotionEvent e)
		{
			if ((e == null) || (controller == null))
				return true;
			if (e.Action == Android.Views.MotionEventActions.Down)
			{

				if(controller.DragMode==GameController.DragModeEnum.None)
				{
					System.Console.WriteLine("x = "+e.GetX()+", y = "+e.GetY());
				    int x = (int)((e.GetX() - margin_x) / tile_x);
				    int y = (int)((e.GetY() - margin_y) / tile_y);
				    // Negative indexes from touches above the margin are dropped; the upper bounds
				    // are left to the controller.
				    if (x >= 0 && y >= 0) 
				    {
					    controller.RegisterClick(x, y); 
				    }
					return true;
				}
				else
				{
					Location = new System.Drawing.PointF (e.GetX (), e.GetY ());
					LocationStart = Location;
					return true;
				}
			}
			if (e.Action == Android.Views.MotionEventActions.Move)
			{
				if(controller.DragMode!=GameController.DragModeEnum.None)
				{
					Location = new System.Drawing.PointF (e.GetX (), e.GetY ());
					// Adds only the movement since the last event, so the icon keeps its position
					// relative to the finger instead of jumping to it.
					dragOffsetX += (int)(Location.X - LocationStart.X);
					dragOffsetY += (int)(Location.Y - LocationStart.Y);
					LocationStart = Location;
					// The clamp always uses the bomb size. On a 480-wide view the icon is 240 wide
					// and its x offset stays within -120..360, so at least half of it stays on
					// screen.
					float _width = 1f * boardX / bombWidthFraction;
					float _height = 1f * boardY / bombHeightFraction;
					if(dragOffsetX<-_width / 2f)
						dragOffsetX = -(int)_width / 2;
					if(dragOffsetY<-_height / 2f)
						dragOffsetY = -(int)_height / 2;
					if(dragOffsetX>boardX-_width / 2f)
						dragOffsetX = (int)(boardX-_width / 2f);
					if(dragOffsetY>boardY-_height / 2f)
						dragOffsetY = (int)(boardY-_height / 2f);
				}
			}
			return base.OnTouchEvent (e);
		}

		/// <summary>
		/// Starts the 12-frame bomb animation centred on the current icon; GameDraw applies the
		/// bomb to the board when the countdown reaches 0.
		/// </summary>
		public void StartBomb(int color)
		{
			controller.StartSound(GameController.GameSoundEnum.StartBomb);
			bombFrame = 12;
			bombCenterX = (int)(dragOffsetX + boardX / bombWidthFraction / 2f);
			bombCenterY = (int)(dragOffsetY + boardY / bombHeightFraction / 2f);
			bombColor = color;
			usetool = 1;
			System.Console.WriteLine("BombCenter = "+bombCenterX+","+bombCenterY);
		}
		
		/// <summary>
		/// Starts the 24-frame spray animation and records its centre; it reuses bombFrame and
		/// bombColor and chooses the spray through usetool = 2.
		/// </summary>
		public void StartCan(int color)
		{
			controller.StartSound(GameController.GameSoundEnum.SpaySound);
			bombFrame = 24;
			sprayCenterX = (int)(dragOffsetX + boardX / sprayWidthFraction / 2f);
			sprayCenterY = (int)(dragOffsetY + boardY / sprayHeightFraction / 2f);
			bombColor = color;
			usetool = 2;
			System.Console.WriteLine("BombCenter = "+sprayCenterX+","+sprayCenterY);
		}

		/// <summary>
		/// Draws the shadow under a tile that the tool would hit, using the same tile rounding as
		/// the bomb or spray when it is applied.
		/// </summary>
		private void DrawToolShadow(int x, int y, RectangleF rect)
		{
			if (controller.DragMode == GameController.DragModeEnum.None)
				return;
			float dX = 0.0f;
			float dY = 0.0f;
			// The bomb adds half a tile before rounding, so its anchor tile is the one nearest the
			// icon's centre rather than its corner.
			if (controller.DragMode == GameController.DragModeEnum.Bomb) {
				dX = 0.5f;
				dY = 0.5f;
			}
			int xx = (int)Math.Round(((double)dragOffsetX-(double)margin_x) / ((double)tile_x)+dX, 0);
			int yy = (int)Math.Round(((double)dragOffsetY-(double)margin_y) / ((double)tile_y)+dY, 0);
			if(controller.IsToolTile(controller.DragMode, xx, yy, x, y))
			{
				DrawBitmap("shadow", rect);
			}
		}
		
		protected override void OnRenderFrame (OpenTK.FrameEventArgs e)
		{
			base.OnRenderFrame (e);
			GameDraw ();
		}

		public void GameDraw ()
		{
			// The board size is read every frame, so DrawBitmap's conversion always matches the
			// current view size.
			boardX = Width;
			boardY = Height;

			if(!initialized)
			{
				// With a fraction of 2 this gives 0, for example 480/2 - 480/2, putting the icon
				// at the top-left until the textures exist.
				dragOffsetX = (int)(boardX / 2f-boardX / bombWidthFraction);
				dragOffsetY = (int)(boardY / 2f-boardY / bombHeightFraction);
				InitGLContext();
			}

			// Any exception while drawing is caught below, so the buffers are still swapped and
			// the loop keeps running. This includes a missing model or textures that have not been
			// created yet.
			OpenTK.Graphics.ES10.GL.Clear(OpenTK.Graphics.ES10.ClearBufferMask.ColorBufferBit);
			
			try
			{
				OpenTK.Graphics.ES10.GL.Enable(OpenTK.Graphics.ES10.All.Texture2D);
				// The One and OneMinusSrcAlpha pair suits premultiplied-alpha textures; it
				// replaces the blend function set in InitGLContext on every frame.
				OpenTK.Graphics.ES10.GL.BlendFunc(OpenTK.Graphics.ES10.All.One, OpenTK.Graphics.ES10.All.OneMinusSrcAlpha);
				RectangleF baseRect = new RectangleF(0, 0, boardX, boardY);
                RectangleF boardRect = new RectangleF(margin_x, margin_y, model.BXSize * tile_x, model.BXSize * tile_y);
				DrawBitmap("base", baseRect);
				DrawBitmap("board_back", boardRect);

                // Each tile sprite is stretched one tile height upward, so tall pieces overlap the
                // cell above.
                int addTileboardY = (int)(1f * tile_y);
				for(int i=0;i<model.BXSize;i++)
				{
					for(int j=0;j<model.BYSize;j++)
					{
						Tile tile = model.Board[i,j];
						if(tile.Inv)
						{
                            RectangleF tileRect = new RectangleF(margin_x + i * tile_x, margin_y + j * tile_y - addTileboardY, tile_x, tile_y + addTileboardY);
							DrawToolShadow(i, j, tileRect);
							// Shrinks the sprite by 5 pixels on each side and 7 pixels at the top
							// and bottom, so it sits inside the area where the shadow was drawn.
							tileRect.Inflate(-5f, -7f);
							string bitmapKey = controller.GetBitmapKey(i, j);
							if(bitmapKey!=null)
							{
								DrawBitmap(bitmapKey, tileRect);
							}
							// While a tile is not moving (Proc is 0) and Blink is positive, an
							// overlay is drawn. Only the `_e_1` key exists per ball, so other Pose
							// values find no texture and draw nothing.
							if(tile.Proc==0 && tile.Blink>0)
							{
								bitmapKey = tile.Ball+"_e_"+tile.Pose;
								if(bitmapKey!=null)
								{
									DrawBitmap(bitmapKey, tileRect);
								}
							}
							// Flags the cell above to be drawn, because this tile's enlarged
							// sprite covers it. That cell was already visited in this pass, so the
							// flag takes effect from the next frame.
							if(j>0)
								model.Board[i,j-1].Inv=true;
						}
					}
				}
				if (bombFrame > 0)
				{
					switch(usetool)
					{
					case 1:
					{
			            // Draws the bomb frame centred on the point stored by StartBomb, at the
			            // same size as the dragged icon.
			            RectangleF rect = new RectangleF(bombCenterX - boardX / bombWidthFraction / 2.0f, bombCenterY - boardY / bombHeightFraction / 2.0f, boardX / bombWidthFraction, boardY / bombHeightFraction);
			            DrawBitmap("bomb"+bombFrame, rect);
			            bombFrame--;
			            if (bombFrame == 0)
			            {
				            // The bomb's target tile rounds half a tile past the icon corner, for
				            // example offset 90 with tile 60 gives 1.5 + 0.5 = 2. Math.Round
				            // rounds exact halves to the even number.
				            int ix=(int)Math.Round((((double)dragOffsetX-margin_x) / ((double)tile_x))+0.5, 0);
				            int iy=(int)Math.Round((((double)dragOffsetY-margin_y) / ((double)tile_y))+0.5, 0);
				            controller.ApplyTool(GameController.DragModeEnum.Bomb, ix, iy, bombColor);
			            }
			            break;
					}
					case 2:
					{
			            RectangleF rect = new RectangleF(sprayCenterX - boardX / sprayWidthFraction / 2.0f, sprayCenterY - boardY / sprayHeightFraction / 2.0f, boardX / sprayWidthFraction, boardY / sprayHeightFraction);
			            DrawBitmap("spray"+bombFrame, rect);
			            bombFrame--;
			            if (bombFrame == 0)
			            {
				            // Unlike the bomb, the spray's target tile is rounded from the icon
				            // corner with no half-tile shift.
				            int ix=(int)Math.Round((((double)dragOffsetX-margin_x) / ((double)tile_x)), 0);
				            int iy=(int)Math.Round((((double)dragOffsetY-margin_y) / ((double)tile_y)), 0);
				            controller.ApplyTool(GameController.DragModeEnum.Spray, ix, iy, bombColor);
			            }
			            break;
					}
					}
				}
				else
				{
					// When no animation is playing, the tool icon being dragged is drawn at the
					// drag offset.
					switch(controller.DragMode)
					{
					case GameController.DragModeEnum.Bomb:
					{
						RectangleF rect = new RectangleF(dragOffsetX, dragOffsetY,
                            boardX / bombWidthFraction,
                            boardY / bombHeightFraction);
	            		DrawBitmap("drag_bomb", rect);
						break;
					}
					case GameController.DragModeEnum.Spray:
					{
						RectangleF rect = new RectangleF(dragOffsetX, dragOffsetY, boardX / sprayWidthFraction, boardY / sprayHeightFraction);
	            		DrawBitmap("drag_spray", rect);
						break;
					}
					}
				}
			}
			catch (Exception exc)
			{
				System.Console.WriteLine ("Draw Exception: " + exc.Message);
			}
			
			// Swapping runs even after a drawing exception, so the frame is always presented.
			SwapBuffers ();
		}

		//
		// Summary:
		//     Creates a texture in OpenGL from a Bitmap.
		//
		// Parameters:
		//   bitmap:
		//     An Android.Graphics.Bitmap to convert to an OpenGL texture.
		//
		// Returns:
		//     OpenGL Texture name.
		private uint CreateTexture(Android.Graphics.Bitmap bitmap)
		{
			// Generates one texture name, binds it and uploads mip level 0 of the bitmap as RGBA.
			// The texture stays bound when the method returns.
			uint[] texid = new uint[1];
			
			OpenTK.Graphics.ES10.GL.Enable (OpenTK.Graphics.ES10.All.Texture2D);
			OpenTK.Graphics.ES10.GL.GenTextures(1, texid);
			OpenTK.Graphics.ES10.GL.BindTexture (OpenTK.Graphics.ES10.All.Texture2D, texid [0]);

			// Linear filtering is set for both magnifying and shrinking, and no mipmaps are made,
			// so no mip levels are needed to sample the texture.
			OpenTK.Graphics.ES10.GL.TexParameter(OpenTK.Graphics.ES10.All.Texture2D, OpenTK.Graphics.ES10.All.TextureMagFilter, (int)OpenTK.Graphics.ES10.All.Linear);
			OpenTK.Graphics.ES10.GL.TexParameter(OpenTK.Graphics.ES10.All.Texture2D, OpenTK.Graphics.ES10.All.TextureMinFilter, (int)OpenTK.Graphics.ES10.All.Linear);

		    OpenTK.Graphics.ES10.GL.TexEnv(OpenTK.Graphics.ES10.All.TextureEnv, OpenTK.Graphics.ES10.All.TextureEnvMode, (int)OpenTK.Graphics.ES10.All.Modulate);

		    Android.Opengl.GLUtils.TexImage2D((int)OpenTK.Graphics.ES10.All.Texture2D, 0, (int)OpenTK.Graphics.ES10.All.Rgba, bitmap, 0);

			return texid[0];
		}
	}
}
