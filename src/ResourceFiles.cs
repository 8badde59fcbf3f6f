/*
 * Copies the app's packaged content files into isolated storage, once per assembly version.
 * CopyToIsolatedStorage reads the version from the assembly's full name and compares it with the
 * one stored in CurrentVersion.txt. If they match it returns at once; otherwise it passes every
 * path in its fixed list to SaveToIsoStore and then records the new version. SaveToIsoStore reads
 * one resource from the package and writes it under the same relative path in isolated storage,
 * creating its folders first.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;

struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}

namespace Quatalia
{
    public sealed class ResourceFiles
    {
        
        /// <summary>
        /// Static and stateless: every call repeats the version check, so calling it on each start
        /// costs one small file read when nothing has changed.
        /// </summary>
        public static void CopyToIsolatedStorage()
        {
            // Each path serves both as the package resource Uri and as the target path in isolated
            // storage, so the stored layout mirrors the package. Only listed files are copied: a
            // content file added to the app without an entry here never reaches isolated storage.
            string[] files = {
			                     "App/quataliaconfig.xml",
			                     "App/LaunchImage.png",
			                     "App/wimbledoncourtlegends/quatalia/scripts/quatalia.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jquery.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jqueryplugins/dmFlip.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jqueryplugins/jquery-css-transform.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jqueryplugins/jquery.mousewheel.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jqueryplugins/jquery.tmpl.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/jqueryplugins/logconsole.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/json2.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/modernizr.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/accelerometer.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/admob.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/database.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/dragndrop.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/game.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/messagebox.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/rawinput.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/skeleton.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/soundsystem.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/translation.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/vibration.js",
			                     "App/wimbledoncourtlegends/quatalia/scripts/plugins/webapp.js",
			                     "App/wimbledoncourtlegends/quatalia/styles/quatalia.css",
			                     "App/wimbledoncourtlegends/fonts/Coda-Heavy-webfont.eot",
			                     "App/wimbledoncourtlegends/fonts/Coda-Heavy-webfont.svg",
			                     "App/wimbledoncourtlegends/fonts/Coda-Heavy-webfont.ttf",
			                     "App/wimbledoncourtlegends/fonts/Coda-Heavy-webfont.woff",
			                     "App/wimbledoncourtlegends/fonts/Coda_SIL_OFL_Font_License_1.1.txt",
			                     "App/wimbledoncourtlegends/fonts/demo.html",
			                     "App/wimbledoncourtlegends/fonts/stylesheet.css",
			                     "App/wimbledoncourtlegends/images/1024x600/ball.png",
			                     "App/wimbledoncourtlegends/images/1024x600/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/1024x600/field.png",
			                     "App/wimbledoncourtlegends/images/1024x600/paddle.png",
			                     "App/wimbledoncourtlegends/images/1024x600/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/1024x768/ball.png",
			                     "App/wimbledoncourtlegends/images/1024x768/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/1024x768/field.png",
			                     "App/wimbledoncourtlegends/images/1024x768/paddle.png",
			                     "App/wimbledoncourtlegends/images/1024x768/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/1280x800/ball.png",
			                     "App/wimbledoncourtlegends/images/1280x800/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/1280x800/field.png",
			                     "App/wimbledoncourtlegends/images/1280x800/paddle.png",
			                     "App/wimbledoncourtlegends/images/1280x800/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/400x320/ball.png",
			                     "App/wimbledoncourtlegends/images/400x320/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/400x320/field.png",
			                     "App/wimbledoncourtlegends/images/400x320/paddle.png",
			                     "App/wimbledoncourtlegends/images/400x320/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/480x320/ball.png",
			                     "App/wimbledoncourtlegends/images/480x320/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/480x320/field.png",
			                     "App/wimbledoncourtlegends/images/480x320/paddle.png",
			                     "App/wimbledoncourtlegends/images/480x320/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/480x360/ball.png",
			                     "App/wimbledoncourtlegends/images/480x360/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/480x360/field.png",
			                     "App/wimbledoncourtlegends/images/480x360/paddle.png",
			                     "App/wimbledoncourtlegends/images/480x360/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/640x360/ball.png",
			                     "App/wimbledoncourtlegends/images/640x360/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/640x360/field.png",
			                     "App/wimbledoncourtlegends/images/640x360/paddle.png",
			                     "App/wimbledoncourtlegends/images/640x360/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/800x480/ball.png",
			                     "App/wimbledoncourtlegends/images/800x480/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/800x480/field.png",
			                     "App/wimbledoncourtlegends/images/800x480/paddle.png",
			                     "App/wimbledoncourtlegends/images/800x480/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/854x480/ball.png",
			                     "App/wimbledoncourtlegends/images/854x480/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/854x480/field.png",
			                     "App/wimbledoncourtlegends/images/854x480/paddle.png",
			                     "App/wimbledoncourtlegends/images/854x480/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/960x640/ball.png",
			                     "App/wimbledoncourtlegends/images/960x640/ball_shadow.png",
			                     "App/wimbledoncourtlegends/images/960x640/field.png",
			                     "App/wimbledoncourtlegends/images/960x640/paddle.png",
			                     "App/wimbledoncourtlegends/images/960x640/paddle_shadow.png",
			                     "App/wimbledoncourtlegends/images/gfx/quatalia_logo.png",
			                     "App/wimbledoncourtlegends/images/gfx/button_bg.png",
			                     "App/wimbledoncourtlegends/images/gfx/button_small_bg.png",
			                     "App/wimbledoncourtlegends/images/gfx/drarotro_logo.png",
			                     "App/wimbledoncourtlegends/images/gfx/shim.png",
			                     "App/wimbledoncourtlegends/images/gfx/stars.png",
			                     "App/wimbledoncourtlegends/images/gfx/winner.png",
			                     "App/wimbledoncourtlegends/index.html",
			                     "App/wimbledoncourtlegends/index_webos.html",
			                     "App/wimbledoncourtlegends/index_wp.html",
			                     "App/wimbledoncourtlegends/restester.html",
			                     "App/wimbledoncourtlegends/scripts/translation/default.js",
			                     "App/wimbledoncourtlegends/scripts/wimbledoncourtlegends.js",
			                     "App/wimbledoncourtlegends/sounds/hit1.mp3",
			                     "App/wimbledoncourtlegends/sounds/hit1.wav",
			                     "App/wimbledoncourtlegends/sounds/hit2.mp3",
			                     "App/wimbledoncourtlegends/sounds/hit2.wav",
			                     "App/wimbledoncourtlegends/sounds/hit3.mp3",
			                     "App/wimbledoncourtlegends/sounds/hit3.wav",
			                     "App/wimbledoncourtlegends/sounds/hit4.mp3",
			                     "App/wimbledoncourtlegends/sounds/hit4.wav",
			                     "App/wimbledoncourtlegends/sounds/hit5.mp3",
			                     "App/wimbledoncourtlegends/sounds/hit5.wav",
			                     "App/wimbledoncourtlegends/styles/wimbledoncourtlegends.css",
			                     "App/wimbledoncourtlegends/styles/wimbledoncourtlegends_bigscreen.css",
			                     "App/wimbledoncourtlegends/styles/wimbledoncourtlegends_retina.css"
		                     };
	
	
	
	

            //Grab the version number from this assembly
            string assemblyName = Assembly.GetExecutingAssembly().FullName;
            // The full name has the form "Name, Version=a.b.c.d, Culture=..., PublicKeyToken=...".
            // Splitting at '=' and taking part 1 gives "a.b.c.d, Culture", and the split at ','
            // below keeps "a.b.c.d".
            string version = assemblyName.Split('=')[1];
            version = version.Split(',')[0];
            // The same user store for the application is used here and in SaveToIsoStore, so the
            // version marker sits at the store root next to the copied App folder.
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            // With no stored version, as on the first launch, everything is copied.
            if (isoStore.FileExists("CurrentVersion.txt"))
            {
                // The marker holds one length-prefixed string, as written by
                // BinaryWriter.Write(string) at the end of this method.
                BinaryReader reader = new BinaryReader(isoStore.OpenFile("CurrentVersion.txt", FileMode.Open));
                try
                {
                    string currentVer = reader.ReadString();
                    // An equal version means the files were already copied for this build. Any
                    // other value, including an older one, leads to a full recopy.
                    if (currentVer == version)
                    {
                        // Returning from inside try still runs the finally block, so the reader is
                        // disposed on this path too.
                        return;
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }               
            }

            //Copy all of our resource files to IsolatedStorage
            foreach (string fileName in files)
            {

                // Files are copied one at a time in list order; a failure on one file is reported
                // and does not stop the rest.
                SaveToIsoStore(fileName);
            }

            // The version is written only after the loop. If the process ends partway through the
            // copy, the next start finds the old version or none and copies everything again.
            BinaryWriter writer = new BinaryWriter(isoStore.OpenFile("CurrentVersion.txt", FileMode.Create));
            try{
                // Stores the bare version string, in the same form it is compared with above.
                writer.Write(version);
            }
            finally
            {
                if (writer != null)
                    writer.Dispose();
            }
        }

        /// <summary>
        /// Reads one packaged resource fully into memory and writes it to isolated storage under
        /// the same relative path. Any exception, whether from reading the resource or from the
        /// storage calls, is reported through App.showError and swallowed, so CopyToIsolatedStorage
        /// goes on with the next file.
        /// </summary>
        private static void SaveToIsoStore(string fileName)
        {
            try
            {
                // The relative Uri is looked up among the app's packaged content files.
                System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(new Uri(fileName, UriKind.Relative));

                using (BinaryReader br = new BinaryReader(sri.Stream))
                {
                    // Reads the whole file in one call; the cast of the length to int limits a
                    // file to int.MaxValue bytes.
                    byte[] data = br.ReadBytes((int)sri.Stream.Length);
                    string folderPath = string.Empty;
                    char[] chars = "/".ToCharArray();
                    // Splitting on '/' relies on every listed path using forward slashes.
                    string[] folders = fileName.Split(chars);
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

                    // Creates each parent folder in turn and stops before the last segment, which
                    // is the file name. For "App/a/b/c.png" the segments are App, a, b and c.png,
                    // and the loop creates App, then App joined with a, then that joined with b.
                    for (int i = 0; i < folders.Length - 1; i++)
                    {
                        folderPath = System.IO.Path.Combine(folderPath, folders[i]);
                        isoStore.CreateDirectory(folderPath);
                    }

                    // An earlier copy, for example from a previous version, is deleted first so
                    // CreateFile starts from an empty file.
                    if (isoStore.FileExists(fileName))
                    { 
                        isoStore.DeleteFile(fileName); 
                    }

                    // CreateFile opens the new file for writing, and the using block closes it
                    // once all the bytes are written.
                    using (BinaryWriter bw = new BinaryWriter(isoStore.CreateFile(fileName)))
                    {
                        bw.Write(data);
                        bw.Close();
                    }

                    br.Close();
                }
            }
            catch (Exception ex)
            {
                App.showError(ex.Message);
            }
        }
    }
}
