/*
 * Saves, shares and opens files kept in a folder named after the app under the storage root, and
 * reads embedded resources from the Droid assembly. Save writes a memory stream into that folder
 * after a permission check. ShareFile and OpenAppChooser locate the same file by name through
 * GetFile and hand a file URI to a system chooser. The chooser gets a MIME type taken from the
 * file's extension. Failures in Save and ShareFile are passed to the log service.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Droid.Views;
using Java.IO;
using MvvmCross;
using MvvmCross.Platforms.Android;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace ObroMex.Droid.Provaiders
{
    public class ShareFileProvider : IShareFileProvider
    {
        public async Task<bool> Save(string fileName, MemoryStream stream)
        {
            bool writeExternalStorageAllowed = false;
            try
            {
                // Without the permission that PermissionUtil checks under request code 0, Save
                // returns false and writes nothing.
                bool havePermission = Utiles.PermissionUtil.HavePermissons(0);

                if (!havePermission)
                    return writeExternalStorageAllowed;

                writeExternalStorageAllowed = await Task.Run(() =>
                {
                    // Runs on the thread pool; an older file with the same name is deleted before
                    // the bytes are written.
                    var myFile = GetFile(fileName);
                    if (myFile.Exists())
                        myFile.Delete();
                    FileOutputStream fileOutputStream = new FileOutputStream(myFile);
                    fileOutputStream.Write(stream.ToArray());
                    fileOutputStream.Flush();
                    fileOutputStream.Close();
                    // Success means the file exists after writing.
                    return myFile.Exists();
                });
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
                return false;
            }
            return writeExternalStorageAllowed;
        }

        private string GetFileMimeType(File file)
        {
            // The extension is taken from the file URI, so "report.pdf" gives "pdf"; an extension
            // the map does not know gives a null MIME type.
            var fileExtension = MimeTypeMap.GetFileExtensionFromUrl(Uri.FromFile(file).ToString());
            var nextMime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileExtension);
            return nextMime;
        }

        public async Task<Stream> GetFileStreem(string fileName)
        {
            Assembly assembly = typeof(ObroMex.Droid.Views.MainView).GetTypeInfo().Assembly;
            // The manifest resource name is this fixed prefix followed by the file name.
            // GetManifestResourceStream returns null when no resource has that name.
            var resource = "ChartTest.Droid.Embedded.";
            string path = resource + fileName;
            var stream = await Task.Run(() =>
            {
                System.IO.Stream fStream = null;
                fStream = assembly.GetManifestResourceStream(path);
                return fStream;
            });
            return stream;
        }

        public void ShareFile(string fileName, string title = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName))
                    return;

                var file = GetFile(fileName);

                var url = file.Path;
                if (!url.StartsWith("file://"))
                {
                    url = $"file://{url}";
                }

                var fileMimeType = GetFileMimeType(file);

                var fileUri = Uri.Parse(url);

                var intent = new Intent();
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.SetFlags(ActivityFlags.NewTask);
                intent.SetAction(Intent.ActionSend);
                intent.SetType(fileMimeType);
                intent.PutExtra(Intent.ExtraStream, fileUri);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                var chooserIntent = Intent.CreateChooser(intent, title);
                chooserIntent.SetFlags(ActivityFlags.ClearTop);
                chooserIntent.SetFlags(ActivityFlags.NewTask);

                // The chooser is started from the application context rather than an activity, so
                // it must run in a new task.
                Application.Context.StartActivity(chooserIntent);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }

        public void OpenAppChooser(string fileName, string title)
        {
            // Starts a view chooser from the current top activity; any exception goes to the
            // caller.
            var file = GetFile(fileName);
            var fileUri = Uri.FromFile(file);

            var fileMimeType = GetFileMimeType(file);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(fileUri, fileMimeType);

            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            topActivity.Activity.StartActivity(Intent.CreateChooser(intent, title));
        }

        private string GetRootPath()
        {
            // Emulated external storage gives the external storage directory; otherwise the
            // MyDocuments special folder is used.
            return global::Android.OS.Environment.IsExternalStorageEmulated ? global::Android.OS.Environment.ExternalStorageDirectory.ToString() :
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        private File GetFile(string fileName)
        {
            // The folder "root/app name" is created if absent, and Mkdir's result is ignored. Only
            // a File object for the name is returned; no file is created here.
            var fileDocumentPath = new File($"{GetRootPath()}/{Mvx.IoCProvider.Resolve<IDeviceInfoProvider>().GetAppName()}");
            fileDocumentPath.Mkdir();
            return new File(fileDocumentPath, fileName);
        }
    }
}
