/*
 * Keeps one string for callers in the isolated-storage file Storage.txt. "savestorage" replaces
 * the file with the given text, and "loadstorage" passes the stored text to the script function
 * quatalia_set_storage.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.IsolatedStorage;
using System.IO;

namespace Quatalia.Plugins
{
    public class StoragePlugin : QuataliaPlugin
    {
        private const string storageFile = "Storage.txt";

        public StoragePlugin()
            : base("Storage")
        {
            
        }


        public override void init()
        {
            
        }

       

        public override void callFunction(string name, Newtonsoft.Json.Linq.JContainer parameters)
        {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

            

            if (name == "loadstorage")
            {
                if(isoStore.FileExists(storageFile))
                {
                    // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
                    // produces in savestorage. When no file has been saved yet, no script call is
                    // made.
                    using (BinaryReader reader = new BinaryReader(isoStore.OpenFile(storageFile, FileMode.Open)))
                    {
                        string storage = reader.ReadString();
                        callJavaScript("quatalia_set_storage", storage);
                    }
                }
                
            }
            else  if (name == "savestorage")
            {

                // FileMode.Create truncates any earlier file, so each save replaces the whole
                // stored text.
                BinaryWriter writer = new BinaryWriter(isoStore.OpenFile(storageFile, FileMode.Create));
                try
                {
                    string storage = (string)parameters["storage"];
                    writer.Write(storage);
                }
                finally
                {
                    if (writer != null)
                        writer.Dispose();
                }
                
            }
            
        }
    }
}
