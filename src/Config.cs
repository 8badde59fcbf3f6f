/*
 * Reads App/quataliaconfig.xml with forward-only XmlReader passes into static settings shared by
 * the whole app. The constructor resets every setting, then looks for settings/activeproject. If a
 * project is named, it reads that project's element under projects, applying its common section
 * and then its windowsphone section. Otherwise it collects the project element names into
 * PROJECTLIST. setActiveProject applies a chosen project's settings on top of the current values.
 */
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Xml;
using System;
using System.Windows;

namespace Quatalia
{
    public sealed class Config
    {
    	/// <summary>
    	/// Filled only by ReadProjectList and keyed by the project element name; it is static and
    	/// never cleared, so names accumulate if Config is built again.
    	/// </summary>
    	public static Dictionary<string, Project> PROJECTLIST = new Dictionary<string, Project>();
    	
    	public class Project
    	{
    		public Project(string identifier, string name)
    		{
    			Identifier = identifier;
    			Name = name;
    		}
    		
    		public string Identifier { get; private set; }
    		public string Name { get; private set; }
    	}
    	
        public static bool DEBUG { get; private set; }

        public static string APPLICATIONNAME { get; private set; }

        public static string APPLICATIONCOMPANY { get; private set; }

        public static bool FULLSCREEN { get; private set; }

        public static string DEBUGDATAPATH { get; private set; }

        public static SupportedPageOrientation ORIENTATION { get; private set; }

        public static string ACTIVEPROJECT { get; private set; }
        
        public Config()
        {
        	APPLICATIONNAME = "";
        	APPLICATIONCOMPANY = "";
        	DEBUG = false;
        	FULLSCREEN = false;
			DEBUGDATAPATH = "";
			ORIENTATION = SupportedPageOrientation.Portrait;
			ACTIVEPROJECT = "";

            // An empty or missing activeproject leaves ACTIVEPROJECT empty, which selects the
            // project list instead of project settings.
            ReadActiveProject("App/quataliaconfig.xml");
            
            if (ACTIVEPROJECT.Length > 0)
            {
	            ReadProjectSettings("App/quataliaconfig.xml");
            }
            else
            {
				ReadProjectList("App/quataliaconfig.xml");
            }
        }
        
        /// <summary>
        /// Unlike the constructor this does not reset settings, so any key absent from the new
        /// project's sections keeps its current value.
        /// </summary>
        public void setActiveProject(string project)
        {
        	ACTIVEPROJECT = project;
        	ReadProjectSettings("App/quataliaconfig.xml");
        }

        /// <summary>
        /// Expects the reader on the project element, searches its descendants for the section
        /// named node, then copies known child elements into the static settings until that
        /// section's end tag. Unknown element names are ignored and a missing section changes
        /// nothing. A parse failure, for example fullscreen holding text instead of an integer, is
        /// reported through showError and ends the section early, keeping the values already read.
        /// </summary>
        private void ReadSettings(XmlReader reader, string node)
        {
            if (!reader.ReadToDescendant(node))
            {
                return;
            }
          
            try
            {
	            while (reader.Read())
	            {
	            	if (reader.NodeType == XmlNodeType.Element)
	            	{
		                switch (reader.Name)
		                {
		                	case "applicationname":
		                		APPLICATIONNAME = reader.ReadElementContentAsString();
		                		break;
		                		
		                	case "applicationcompany":
		                		APPLICATIONCOMPANY = reader.ReadElementContentAsString();
		                		break;
		                		
		                	case "fullscreen":
		                		// Any integer other than 1, including 0 or 2, gives false.
		                		FULLSCREEN = reader.ReadElementContentAsInt() == 1;
		                		break;
		                		
		                	case "displayorientation":
		                		string orientation = reader.ReadElementContentAsString();
		                		// A value other than landscape, portrait or both leaves
		                		// ORIENTATION unchanged.
		                		if (orientation == "landscape")
		                		{
		                			ORIENTATION = SupportedPageOrientation.Landscape;
		                		}
		                		else if (orientation == "portrait")
		                		{
		                			ORIENTATION = SupportedPageOrientation.Portrait;
		                		}
		                		else if (orientation == "both")
		                		{
		                			ORIENTATION = SupportedPageOrientation.PortraitOrLandscape;
		                		}
		                		break;
		                		
		                	case "debugdatapath":
		                		DEBUGDATAPATH = reader.ReadElementContentAsString();
		                		break;
		                		
		                	case "debug":
		                		DEBUG = reader.ReadElementContentAsInt() == 1;
		                		break;
		                }
	            	}
	            	else if (reader.NodeType == XmlNodeType.EndElement)
	            	{
	            		// Stopping at the section's own closing tag keeps elements of later
	            		// sections from being read as settings.
	            		if (reader.Name == node)
	            		{
	            			break;
	            		}
	            	}
	            }
            }
            catch(Exception e)
            {
            	App.showError(e.Message);
            }
        }
        
        private void ReadProjectSettings(string uri)
        {
			XmlReader reader = null;
            
            try
            {
            	reader = XmlReader.Create(uri);
            	// The reader can only move forward, so the file is opened twice: the first pass
            	// applies common and the second applies windowsphone, and the later pass wins.
            	// Example: common fullscreen 0 and windowsphone fullscreen 1 give FULLSCREEN true.
            	// ACTIVEPROJECT is used as an element name, so a name that is not a valid XML name
            	// throws and is reported.
            	if (reader.ReadToDescendant("projects") && reader.ReadToDescendant(ACTIVEPROJECT))
				{
					ReadSettings(reader, "common");
				}
				reader.Close();
				
				reader = XmlReader.Create(uri);
            	if (reader.ReadToDescendant("projects") && reader.ReadToDescendant(ACTIVEPROJECT))
				{
					ReadSettings(reader, "windowsphone");
				}
				reader.Close();
            }
            catch(Exception e)
            {
            	App.showError(e.Message);
            }
            finally
            {
            	if (reader != null)
            		reader.Close();
            }
        }
        
        private void ReadProjectList(string uri)
        {
			XmlReader reader = null;
            
            try
            {
            	reader = XmlReader.Create(uri);
            	if (reader.ReadToDescendant("projects"))
				{
					while (reader.Read())
					{
	            		if (reader.NodeType == XmlNodeType.Element)
	            		{
	            			// Each element name becomes a project identifier with an empty display
	            			// name. defaults is excluded, duplicates are kept once, and Skip
	            			// passes over the project's own children so its settings are not taken
	            			// for projects.
	            			if (reader.Name != "defaults" && !PROJECTLIST.ContainsKey(reader.Name))
	            			{
	            				PROJECTLIST.Add(reader.Name, new Project(reader.Name, ""));
	            			}
	            			reader.Skip();
	            		}
	            		else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "projects")
	            		{
	            			break;
	            		}
					}
				}
				reader.Close();
            }
            catch(Exception e)
            {
            	App.showError(e.Message);
            }
            finally
            {
            	if (reader != null)
            		reader.Close();
            }
        }
        
        private void ReadActiveProject(string uri)
        {
			XmlReader reader = null;
            
            try
            {
            	reader = XmlReader.Create(uri);
            	if (reader.ReadToDescendant("settings"))
				{
					while (reader.Read())
					{
	            		if (reader.NodeType == XmlNodeType.Element)
	            		{
	            			// The first activeproject element found after settings is taken, and
	            			// reading stops there.
	            			if (reader.Name == "activeproject")
	            			{
			                	ACTIVEPROJECT = reader.ReadElementContentAsString();
			                	break;
	            			}
	            		}
					}
				}
				reader.Close();
            }
            catch(Exception e)
            {
            	App.showError(e.Message);
            }
            finally
            {
            	if (reader != null)
            		reader.Close();
            }
        }
    }
}
