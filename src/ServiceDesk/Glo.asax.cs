/*
 * Application class whose only active work is at start-up: mapping the "jquery" script resource
 * name to ~/1.js for ScriptManager. All other application and session events are empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.Caching;
using System.Web.Configuration;

namespace ServiceDesk
{
    public class Glo : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
           // After this, any ScriptManager reference to the "jquery" name loads ~/1.js, site-wide.
           ScriptManager.ScriptResourceMapping.AddDefinition(
               "jquery", new ScriptResourceDefinition { Path = "~/1.js" }); 
         
        }
        protected void Session_Start(object sender, EventArgs e)
        {
        }
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }
        protected void Application_Error(object sender, EventArgs e)
        {
        }
        protected void Session_End(object sender, EventArgs e)
        {
        }
        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
