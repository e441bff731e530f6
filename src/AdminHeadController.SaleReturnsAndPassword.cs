/*
 * Shows active product complaints and lets a logged-in admin change their login details, both
 * gated on the "UserName5" session value. The report loads every active complaint newest first and
 * narrows it by month and year in memory. The password change overwrites the stored password and
 * email, then ends the session.
 */
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using static System.Net.Mime.MediaTypeNames;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        CultureInfo cult = new CultureInfo("hi-IN");
        /// <summary>
        /// Entity context shared by both actions of this controller instance.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();
        // GET: AdminHead
        public ActionResult SaleReturnReport(int? Month, int? Year)
        {

            if (Session["UserName5"] != null)
            {
                DateTime dt = DateTime.Now;

                // The full list always goes to ViewBag.lst, whatever filter applies below.
                List<VWProductComplainMaster> lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x=>x.ComplainDate).ToList();
                ViewBag.lst = lst;
                // Month 3 with a positive Year keeps only "Admin" complaints dated March of that
                // year.
                if (Year > 0 && Month > 0)
                {
                    var data = lst.Where(x => x.MasterType == "Admin" && x.ComplainDate.Value.Month == Month && x.ComplainDate.Value.Year == Year).ToList();
                    ViewBag.data = data;
                }
                // Month must be exactly 0; a Year with a null Month sets no ViewBag.data.
                if (Year > 0 && Month == 0)
                {
                    var data = lst.Where(x => x.MasterType == "Admin" && x.ComplainDate.Value.Year == Year).ToList();
                    ViewBag.data = data;
                }

                // With no filter, ViewBag.data holds every active complaint of any MasterType.
                if (!Year.HasValue && !Month.HasValue)
                {
                    ViewBag.data = lst;
                }

                return View();

            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult ChangePassword(int? pk, string Email, string nPasswd)
        {
            if (Session["UserName5"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_AdminLogin  objdata = db.Tbl_AdminLogin.Where(x => x.AdminIdPk == pk).FirstOrDefault();
            objdata.Password = nPasswd;
            objdata.Email = Email;
            db.SaveChanges();
            // Abandoning the session makes the script's redirect require a fresh login.
            Session.Abandon();
            return Content("<script>alert('Your Password Changed');window.location.href='/Home/AdminLogin'</script>");
        }

    }
}
