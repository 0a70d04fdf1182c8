/*
 * Turns bundled assets and drawables into data the shared code can use. A font asset becomes a
 * file path, a GIF animation becomes bytes, and a drawable resource is rendered to PNG bytes. Each
 * method reads through the application context. An empty image name or an unmatched animation name
 * gives an empty byte array.
 */
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using ObroMex.Core.IProviders;
using ObroMex.Droid.Utiles;
using Android.Support.Graphics.Drawable;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Support.V7.Content.Res;

namespace ObroMex.Droid.Provaiders
{
    public class ResourcesProvider : IResourcesProvider
    {
        public string GetFontResourcePath(string fontName, string fontExtention = ".otf")
        {
            // The extension is appended to the name, so "Title" becomes "Title.otf", read from the
            // Fonts asset folder.
            fontName += fontExtention;

            var fontPath = Path.Combine(Application.Context.CacheDir.AbsolutePath, fontName);
            // The cached copy is overwritten on every call through FileMode.Create, and its path
            // is returned.
            using (var input = Application.Context.Assets.Open(Path.Combine("Fonts", fontName)))
            using (var output = File.Open(fontPath, FileMode.Create))
                input.CopyTo(output);
            return fontPath;
        }

        public Task<byte[]> GetGifAnimationByteArrayAsync(string gifAnimationName)
        {
            return Task.Run(() =>
            {
                var imageArray = new byte[0];
                // Runs on the thread pool. Matching is by substring, so "load" picks the first
                // listed asset whose name contains it, such as "loading.gif".
                var filesInAssetsFolder = Application.Context.Assets.List("Animation");

                if (filesInAssetsFolder.Any())
                {
                    var animationFileName = filesInAssetsFolder.FirstOrDefault(a => a.Contains(gifAnimationName));

                    if (!string.IsNullOrEmpty(animationFileName))
                    {
                        var fileDescriptor = Application.Context.Assets.OpenFd(Path.Combine("Animation", animationFileName));
                        using (Stream imageStream = Application.Context.Assets.Open(Path.Combine("Animation", animationFileName), Access.Streaming))
                        {
                            using (Stream fileInputStream = imageStream)
                            {
                                // The buffer length comes from the asset's file descriptor, and a
                                // single Read call copies the stream into it.
                                var length = (int)fileDescriptor.Length;
                                imageArray = new byte[length];
                                fileInputStream.Read(imageArray, 0, length);
                            }
                        }
                    }
                }

                return imageArray;
            });
        }

        public byte[] GetImageByteArray(string imageRes)
        {
            // Lets AppCompat inflate vector drawables from resources before the lookup below.
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            byte[] arrayOfImage = new byte[0];
            if (string.IsNullOrEmpty(imageRes))
            {
                return arrayOfImage;
            }

            // The resource id for the given name is obtained from AppThemeUtil.
            var imageId = AppThemeUtil.GetIconIdentifier(imageRes);

            var resDrawable = AppCompatResources.GetDrawable(Application.Context, imageId);

            Bitmap image;
            if (resDrawable is BitmapDrawable)
            {
                image = ((BitmapDrawable)resDrawable).Bitmap;
            }
            else if (resDrawable is VectorDrawableCompat || resDrawable is VectorDrawable)
            {
                // A vector has no bitmap, so it is drawn onto a new ARGB bitmap of its intrinsic
                // size.
                image = Bitmap.CreateBitmap(resDrawable.IntrinsicWidth, resDrawable.IntrinsicHeight, Bitmap.Config.Argb8888); 

                Canvas canvas = new Canvas(image);
                resDrawable.SetBounds(0, 0, canvas.Width, canvas.Height);
                resDrawable.Draw(canvas);
            }
            else
            {
                // Any other drawable type gets a bitmap of the same size that is left undrawn.
                image = Bitmap.CreateBitmap(resDrawable.IntrinsicWidth, resDrawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            }

            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so the quality value 100 does not change the output.
                image.Compress(Bitmap.CompressFormat.Png, 100, stream); 
                arrayOfImage = stream.ToArray();
            }

            return arrayOfImage;
        }
    }
}
