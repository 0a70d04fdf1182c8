/*
 * Wraps an existing AnimationDrawable in a one-shot copy that reports its end through
 * OnAnimationFinish and can free its frame bitmaps. The constructor copies each frame with its
 * duration. The SelectDrawable override fires the callback when the last frame is shown, and
 * Recycle releases the bitmaps once the animation is no longer needed.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using System;

namespace ObroMex.Droid.Utiles
{
    public class AnimationDrawableCustom : AnimationDrawable
    {
		public Action OnAnimationFinish;
		private bool finished;
		
		public AnimationDrawableCustom(AnimationDrawable aniDrawable)
		{
			OneShot = true;
			
			for (int i = 0; i < aniDrawable.NumberOfFrames; i++)
			{
				var frame = aniDrawable.GetFrame(i) as BitmapDrawable;
				var duration = aniDrawable.GetDuration(i);
				// A recycled bitmap can't be drawn, so the frame is reloaded from the drawable
				// resource "splash_" plus its one-based position, e.g. frame 0 from splash_1,
				// decoded without density scaling.
				if(frame.Bitmap.IsRecycled)
				{
					var resId = Application.Context.Resources.GetIdentifier("splash_" + (i + 1).ToString(), "drawable", Application.Context.PackageName);
					var options = new BitmapFactory.Options { InScaled = false, InJustDecodeBounds = false };
					var bitmap = BitmapFactory.DecodeResource(Application.Context.Resources, resId, options);
					frame = new BitmapDrawable(Application.Context.Resources, bitmap);
				}

				AddFrame(frame, duration);
			}
		}
		
		public override bool SelectDrawable(int index)
		{
			bool retValue = base.SelectDrawable(index);

			// The index != 0 test keeps a single-frame animation from ending at once; the flag
			// keeps Stop or the callback from re-entering this branch while it runs.
			if (index != 0 && index == NumberOfFrames -1 && !finished)
			{
				finished = true;
				Stop();
				OnAnimationFinish?.Invoke();
				finished = false;
			}

            return retValue;
		}

		/// <summary>
		/// After this the frames can no longer be drawn, so it belongs at the end of the
		/// animation's use.
		/// </summary>
		public void Recycle()
		{
			for (int i = 0; i < NumberOfFrames; i++)
			{
				var drawable = GetFrame(i);

				if (drawable is BitmapDrawable bitmapDrawable && !bitmapDrawable.Bitmap.IsRecycled)
				{
					bitmapDrawable.Bitmap.Recycle();
				}

				drawable.SetCallback(null);
			}

			SetCallback(null);
		}
	}
}
