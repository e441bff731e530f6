/*
 * Admin actions for changing the signed-in admin's own password and email, managing best-deal
 * banners, listing referrals and managing promo codes. Each action first checks the session and
 * sends a visitor with no login to the admin login page. Data goes through the shared db context.
 * Deletes are soft: they set IsActive to false, and every list and lookup filters on IsActive.
 * Most writes answer with a short script that shows an alert and moves the browser to a listing
 * page, instead of rendering a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.IO;
using System.Data;
namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        [HttpPost]
        public ActionResult ChangeAdminPassword(string Password2, string AdminId, string Email)
        {
            // Unlike the other actions, which check only "UserName", this one lets in a session
            // holding any of the four user-name keys.
            if (Session["UserName"] == null && Session["UserName2"] == null && Session["UserName3"] == null && Session["UserName4"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            int Id = Convert.ToInt32(AdminId);
            int SignedInId = Convert.ToInt32(Session["AdminId"]);
            // The record must match both the posted id and the id in the session, so an admin can
            // only change their own row; a posted id such as 7 from a session holding 3 finds
            // nothing and falls to the failure branch.
            Tbl_AdminLogin admin = db.Tbl_AdminLogin.Where(x => x.IsActive == true && x.AdminIdPk == Id && x.AdminIdPk == SignedInId).SingleOrDefault();
            if (admin != null)
            {
                admin.Password = Password2;
                admin.Email = Email;
                db.SaveChanges();
                // Ending the session after saving makes the admin log in again with the new
                // password.
                Session.Abandon();
                return Content("<script>alert('Your Password Changed');window.location.href='/Home/AdminLogin'</script>");
            }
            else
            {
                return Content("<script>alert('Password Not Changed');window.location.href='/Admin/ChangeAdminPassword'</script>");
            }
        }
        [HttpGet]
        public ActionResult BestDealBanner()
        {
            if (Session["UserName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        [HttpPost]
        public ActionResult BestDealBanner(Tbl_BestDealBanner banner, HttpPostedFileBase BannerImage, string ActiveBanner)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_BestDealBanner ban = new Tbl_BestDealBanner();
            // SingleOrDefault assumes at most one live banner is flagged active; if two were, this
            // line would throw.
            Tbl_BestDealBanner currentActiveBanner=db.Tbl_BestDealBanner.Where(x=>x.IsActive==true && x.ActiveBanner==true).SingleOrDefault();
            // The old active banner is demoted only when the new one is flagged active and a
            // picture upload is present, the same condition that lets the insert below happen, so
            // a rejected upload leaves the current active banner alone.
            if (currentActiveBanner != null && ActiveBanner != null && BannerImage != null && Upload.IsPicture(BannerImage))
            {
                currentActiveBanner.ActiveBanner = false;
                db.SaveChanges();
            }
            string strImagePath = "";
            if (BannerImage != null && Upload.IsPicture(BannerImage))
            {
                // A picture that passes IsPicture but has zero length skips the save, and the
                // banner is still added with an empty image path.
                if (BannerImage != null && BannerImage.ContentLength > 0)
                {
                    var fname = Upload.Name(BannerImage);
                    var path = Path.Combine(Server.MapPath("/BestDealBannerImage/"), fname);
                    strImagePath = "/BestDealBannerImage/" + fname;
                    BannerImage.SaveAs(path);
                }
                ban.Title = banner.Title;
                ban.BannerImage = strImagePath;
                // Converting a DateTime with a format provider returns the same value, so cult has
                // no effect here.
                ban.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                ban.IsActive = true;
                // ActiveBanner comes from a checkbox-style field: any posted value, even an empty
                // one, counts as checked and only absence means false.
                if (ActiveBanner != null)
                    ban.ActiveBanner = true;
                else
                    ban.ActiveBanner = false;
                db.Tbl_BestDealBanner.Add(ban);
                db.SaveChanges();
                return Content("<script>alert('Best Deal Banner Added Successfully!');window.location.href='/Admin/GetAllBestDealBanner'</script>");

            }
            else
            {
                return Content("<script>alert('Best Deal Banner Not Added!');window.location.href='/Admin/GetAllBestDealBanner'</script>");
            }

        }
        [HttpGet]
        public ActionResult GetAllBestDealBanner()
        {
            if (Session["UserName"] != null)
            {
                // ToList runs the query first, so sorting by key, newest first, happens in memory.
                ViewBag.BannerLst = db.Tbl_BestDealBanner.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.BDBPk);
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        public ActionResult DeleteBestDealBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_BestDealBanner banner = db.Tbl_BestDealBanner.Where(x => x.BDBPk == BannerId && x.IsActive == true).SingleOrDefault();
                List<Tbl_BestDealBanner> lst = db.Tbl_BestDealBanner.Where(x => x.ActiveBanner == true && x.IsActive == true).ToList();
                // Refuses to delete the only active banner, so one stays active; for example, with
                // banner 5 as the sole active one, BannerId 5 is refused, while BannerId 6 goes on
                // to the delete.
                if (lst.Count == 1 && lst[0].BDBPk == BannerId)
                {
                    return Content("<script>alert('Please active other banner before then after detete this banner.');window.location.href='/Admin/GetAllBestDealBanner'</script>");
                }
                else
                {

                    if (banner != null)
                    {
                        // Soft delete; the row stays in the table but drops out of every IsActive
                        // query.
                        banner.IsActive = false;
                        db.SaveChanges();
                        return Content("<script>alert('Banner Deleted!');window.location.href='/Admin/GetAllBestDealBanner'</script>");
                    }
                    else
                    {
                        return Content("<script>alert('Banner Not Deleted!');window.location.href='/Admin/GetAllBestDealBanner'</script>");
                    }
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult EditBestDealBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_BestDealBanner banner = db.Tbl_BestDealBanner.Where(x => x.BDBPk == BannerId && x.IsActive == true).SingleOrDefault();
                // If no live banner has this id, the view receives null.
                ViewBag.data = banner;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        [HttpPost]
        public ActionResult EditBestDealBanner(Tbl_BestDealBanner banner, HttpPostedFileBase BannerImage, string BDBPk, string ActiveBanner)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            int BannerId = Convert.ToInt32(BDBPk);
            Tbl_BestDealBanner currentActiveBanner = db.Tbl_BestDealBanner.Where(x => x.IsActive == true && x.ActiveBanner == true).SingleOrDefault();
            // Demotes the current active banner only when the target exists and the new flag is
            // set. If the target is itself the current active banner, it is demoted here and set
            // back to true below, because the context returns the same tracked entity.
            if (currentActiveBanner != null && ActiveBanner != null && db.Tbl_BestDealBanner.Any(x => x.IsActive == true && x.BDBPk == BannerId))
            {
                currentActiveBanner.ActiveBanner = false;
                db.SaveChanges();
            }
            Tbl_BestDealBanner banner1 = db.Tbl_BestDealBanner.Where(x => x.IsActive == true && x.BDBPk == BannerId).SingleOrDefault();
            if (banner1 != null)
            {
                string strImagePath = "";
                if (BannerImage != null && BannerImage.ContentLength > 0 && Upload.IsPicture(BannerImage))
                {
                    var fname = Upload.Name(BannerImage);
                    var path = Path.Combine(Server.MapPath("/BestDealBannerImage/"), fname);
                    strImagePath = "/BestDealBannerImage/" + fname;
                    BannerImage.SaveAs(path);
                }
                banner1.Title = banner.Title;
                // Without a valid new upload the stored image path is kept.
                if (strImagePath != "")
                    banner1.BannerImage = strImagePath;


                // Leaving the flag out clears it on this banner, and no other banner is made
                // active in its place.
                if (ActiveBanner != null)
                    banner1.ActiveBanner = true;
                else
                    banner1.ActiveBanner = false;
                db.SaveChanges();
                return Content("<script>alert('Banner Updated Successfully!');window.location.href='/Admin/GetAllBestDealBanner'</script>");

            }
            else
            {
                return Content("<script>alert('Banner Not Updated!');window.location.href='/Admin/GetAllBestDealBanner'</script>");
            }

        }



        public ActionResult Referrals(int? Year, int? Month)
        {
            if (Session["UserName"] != null)
            {
                // The three checks are independent. Both values above zero filter by that month,
                // and both zero or both null list everything. Any other mix, such as Year set with
                // Month null, or Year 0 with Month 3, leaves ViewBag.data unset for the view.
                if (Year > 0 && Month > 0)
                {
                    // CreatedDate.Value assumes every live referral has a date.
                    ViewBag.data = db.View_Referrals.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == Year && x.CreatedDate.Value.Month == Month).ToList().OrderByDescending(x => x.RefPk);
                }
                if (Year == 0 && Month == 0)
                {
                    ViewBag.data = db.View_Referrals.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.RefPk);
                }
                if (Year == null && Month == null)
                {
                    ViewBag.data = db.View_Referrals.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.RefPk);
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        [HttpGet]
        public ActionResult PromoCode()
        {
            if (Session["UserName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        [HttpPost]
        public ActionResult PromoCode(Tbl_PromoCode promo)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_PromoCode promoCode = new Tbl_PromoCode();
            // The duplicate check uses the name as posted, while the stored name is upper-cased
            // below, so whether "save10" matches a stored "SAVE10" depends on how the database
            // compares strings.
            List<Tbl_PromoCode> lst = db.Tbl_PromoCode.Where(x => x.PromoName == promo.PromoName && x.IsActive == true).ToList();
            if (lst.Count == 0)
            {
                // A post without PromoName throws here, because ToUpper is called on null.
                promoCode.PromoName = promo.PromoName.ToUpper();
                promoCode.PromoPrice = promo.PromoPrice;
                promoCode.PromoDescription = promo.PromoDescription;
                promoCode.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                promoCode.IsActive = true;
                db.Tbl_PromoCode.Add(promoCode);
                db.SaveChanges();
                return Content("<script>alert('Promo code added');window.location.href='/Admin/GetAllPromoCode'</script>");
            }
            else
            {
                return Content("<script>alert('Promo code not added');window.location.href='/Admin/GetAllPromoCode'</script>");
            }

        }
        [HttpGet]
        public ActionResult GetAllPromoCode()
        {
            if (Session["UserName"] != null)
            {

                // Newest promo codes come first, sorted in memory after the query runs.
                ViewBag.data = db.Tbl_PromoCode.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.PromoPk);
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        public ActionResult DeletePromoCode(int? PromoId)
        {
            if (Session["UserName"] != null)
            {

                // A missing or null PromoId matches nothing, and the action reports that the code
                // was not deleted.
                Tbl_PromoCode promo = db.Tbl_PromoCode.Where(x => x.PromoPk == PromoId && x.IsActive == true).SingleOrDefault();
                if (promo != null)
                {
                    // Soft delete; a code with the same name can then be added again, because the
                    // duplicate check only looks at active rows.
                    promo.IsActive = false;
                    db.SaveChanges();
                    return Content("<script>alert('Promo Code Deleted!');window.location.href='/Admin/GetAllPromoCode'</script>");

                }
                else
                {
                    return Content("<script>alert('Promo Code Not Deleted!');window.location.href='/Admin/GetAllPromoCode'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
    }
}
