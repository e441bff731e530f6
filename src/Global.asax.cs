/*
 * Before setting up routing, startup calls SchemaScript.CreateDatabaseIfMissing with the App_Data
 * paths of CyveDex.db and Schema.sql. The Default route then maps bare URLs to Home/Index with an
 * optional id.
 */
namespace CyveDex
{
    using System.Web.Mvc;
    using System.Web.Routing;
    using CyveDex.Models;

    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            SchemaScript.CreateDatabaseIfMissing(Server.MapPath("~/App_Data/CyveDex.db"), Server.MapPath("~/App_Data/Schema.sql"));
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
