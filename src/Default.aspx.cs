/*
 * Code-behind page class whose Page_Load handler is empty, so loading adds no server-side work.
 */
#region Using Directives

using System;


#endregion

namespace PelvoZa.MapServer
{
    public class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
