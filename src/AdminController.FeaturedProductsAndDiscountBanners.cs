/*
 * Admin pages for curating the top, hot and best-deal product lists, managing discount banners
 * with uploaded images, listing contact messages, logging out and opening the password change
 * page. Each action except Logout first checks the session and sends visitors without a login to
 * Home/AdminLogin. Lists are read from db.ProductLists. Removals go through db.Tbl_Product and
 * only clear the matching flag, so a product drops off one list without the row being deleted.
 * Banner deletion is soft: IsActive becomes false, and only active banners can be listed, edited
 * or deleted. Actions that change data return an inline script that shows an alert and then loads
 * a listing page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using CyveDex.Models;
using Spire.Xls;
using System.Data.SqlClient;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        #region "TOP PRODUCTS"
        /// <summary>
        /// Shows active products flagged as top products; HotProducts and BestDealsProduct follow
        /// the same pattern for their own flags.
        /// </summary>
        [HttpGet]
        public ActionResult TopProducts()
        {
            // A missing UserName entry in the session means no admin login, so the request is
            // redirected instead of querying the database.
            if (Session["UserName"] != null)
            {
                // ToList runs the query first, so the ProductPk ordering happens in memory, and
                // the view gets the ordered sequence through ViewBag.data.
                var data = db.ProductLists.Where(x => x.IsTopProduct == true && x.IsActive == true).ToList().OrderBy(x => x.ProductPk);
                ViewBag.data = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        [HttpGet]
        public ActionResult HotProducts()
        {
            if (Session["UserName"] != null)
            {
                var data = db.ProductLists.Where(x => x.IsHotProduct == true && x.IsActive == true).ToList().OrderBy(x => x.ProductPk);
                ViewBag.data = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Removes a product from the top list only if it is active and currently flagged. Anything
        /// else, such as a null id, matches no row and returns the "Not Deleted" alert.
        /// SingleOrDefault throws if more than one row matches.
        /// </summary>
        public ActionResult DeleteTopProduct(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                var Prod = db.Tbl_Product.Where(x => x.ProductPk == ProductId && x.IsTopProduct == true && x.IsActive == true).SingleOrDefault();
                if (Prod != null)
                {
                    // Only IsTopProduct is cleared; the product row, its IsActive state and its
                    // other list flags stay as they were.
                    Prod.IsTopProduct = false;
                    db.SaveChanges();
                    // The response is a script rather than an HTTP redirect: the browser shows the
                    // alert, then navigates back to the list page.
                    return Content("<script>alert('Top Product Deleted!');window.location.href='/Admin/TopProducts'</script>");
                }
                else
                {
                    return Content("<script>alert('Top Product Not Deleted!');window.location.href='/Admin/TopProducts'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult DeleteHotProduct(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                // Same lookup rule as DeleteTopProduct, but filtered on IsHotProduct, so a product
                // that is only on other lists is not touched.
                var Prod = db.Tbl_Product.Where(x => x.ProductPk == ProductId && x.IsHotProduct == true && x.IsActive == true).SingleOrDefault();
                if (Prod != null)
                {
                    Prod.IsHotProduct = false;
                    db.SaveChanges();
                    return Content("<script>alert('Hot Offer Deleted!');window.location.href='/Admin/HotProducts'</script>");
                }
                else
                {
                    return Content("<script>alert('Hot Offer Not Deleted!');window.location.href='/Admin/HotProducts'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        [HttpGet]
        public ActionResult BestDealsProduct()
        {
            if (Session["UserName"] != null)
            {
                var data = db.ProductLists.Where(x => x.IsBestDealProduct == true && x.IsActive == true).ToList().OrderBy(x => x.ProductPk);
                ViewBag.data = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult DeleteBestDealsProductProduct(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                // Matches only an active product currently flagged as a best deal; clearing
                // IsBestDealProduct leaves its other flags alone.
                var Prod = db.Tbl_Product.Where(x => x.ProductPk == ProductId && x.IsBestDealProduct == true && x.IsActive == true).SingleOrDefault();
                if (Prod != null)
                {
                    Prod.IsBestDealProduct = false;
                    db.SaveChanges();
                    return Content("<script>alert('Best Deal Product Deleted!');window.location.href='/Admin/BestDealsProduct'</script>");
                }
                else
                {
                    return Content("<script>alert('Best Deal Product Not Deleted!');window.location.href='/Admin/BestDealsProduct'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion
        /// <summary>
        /// No login check is needed here; abandoning the session removes every key the other
        /// actions test, so later admin requests go back to the login page.
        /// </summary>
        public ActionResult Logout()
        {
            Session.Abandon();
            return Content("<script>alert('Logout Successfully!');window.location.href='/Home/AdminLogin'</script>");
        }
        #region "DISCOUNT BANNER"
        [HttpGet]
        public ActionResult DiscountBanner()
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
        /// <summary>
        /// Builds a fresh entity and copies only Title, Discount and Description from the bound
        /// model, so any other posted fields are ignored.
        /// </summary>
        [HttpPost]
        public ActionResult DiscountBanner(Tbl_DiscountBanner banner , HttpPostedFileBase BannerImage , string BannerActive)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_DiscountBanner insert = new Tbl_DiscountBanner();
            // Nothing is inserted unless a file is posted and Upload.IsPicture accepts it;
            // otherwise the "Not Added" alert is returned.
            if (BannerImage != null && Upload.IsPicture(BannerImage))
            {
                // A zero-length file skips the save, but the banner is still inserted, with
                // BannerImage left unset.
                if (BannerImage != null && BannerImage.ContentLength > 0)
                {
                    Guid IMGID = Guid.NewGuid();
                    // The name joins a prefix, a new GUID and the upload's own extension; for
                    // example, "sale.png" becomes "Discount_Banner" followed by the GUID and
                    // ".png". This keeps uploads from overwriting each other.
                    string fileName = "Discount_Banner" + IMGID.ToString() + System.IO.Path.GetExtension(BannerImage.FileName);
                    // MapPath gives the physical folder used to write the file, while ImgPath
                    // keeps the site-relative URL that is stored on the row.
                    string path = System.IO.Path.Combine(Server.MapPath("/DiscountBanner/"), fileName);
                    string ImgPath = "/DiscountBanner/" + fileName;
                    BannerImage.SaveAs(path);
                    insert.BannerImage = ImgPath;
                }
                insert.Title= banner.Title;
                insert.Discount= banner.Discount;
                insert.Description= banner.Description;
                // Records the current local server time as the creation date.
                insert.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                insert.IsActive = true;
                // An unchecked HTML checkbox posts no field, so BannerActive is null then; any
                // posted value, such as "on", enables the banner.
                if(BannerActive != null)
                   insert.BannerActive = true;
                else
                    insert.BannerActive = false;
                db.Tbl_DiscountBanner.Add(insert);
                db.SaveChanges();
                return Content("<script>alert('Discount Banner Added Successfully!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
            }
            else
            {
                return Content("<script>alert('Discount Banner Not Added!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
            }
        }

        [HttpGet]
        public ActionResult GetAllDiscountBanner()
        {
            if (Session["UserName"] != null)
            {
                // Soft-deleted banners are excluded, and ordering by descending key puts the most
                // recently inserted banners first once the list is in memory.
                var BannerLst = db.Tbl_DiscountBanner.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.DBannerPk);
                ViewBag.BannerLst = BannerLst;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        [HttpGet]
        public ActionResult EditDiscountBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                // If no active banner has this id, ViewBag.data is null and the view receives
                // nothing to edit.
                var banner = db.Tbl_DiscountBanner.Where(x => x.DBannerPk == BannerId && x.IsActive == true).SingleOrDefault();
                ViewBag.data = banner;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        [HttpPost]
        public ActionResult EditDiscountBanner(Tbl_DiscountBanner banner, HttpPostedFileBase BannerImage, string DBannerPk, string BannerActive)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // The id arrives as a string: null converts to 0, and non-numeric text makes
            // Convert.ToInt32 throw a FormatException.
            int BannerId = Convert.ToInt32(DBannerPk);
            var data = db.Tbl_DiscountBanner.Where(x => x.IsActive == true && x.DBannerPk == BannerId).SingleOrDefault();
            if (data != null)
            {
                string ImgPth = "";
                // A new image is optional on edit. ImgPth stays empty unless a file is saved,
                // which lets the check below keep the existing image.
                if (BannerImage != null && BannerImage.ContentLength > 0 && Upload.IsPicture(BannerImage))
                {
                    string fileName = Upload.Name(BannerImage);
                    string path = System.IO.Path.Combine(Server.MapPath("/DiscountBanner/"), fileName);
                    ImgPth = "/DiscountBanner/" + fileName;
                    BannerImage.SaveAs(path);
                }
                data.Title = banner.Title;
                data.Discount = banner.Discount;
                data.Description = banner.Description;
                // An empty ImgPth means no accepted upload, so the stored image path is left
                // unchanged.
                if (ImgPth != "")
                    data.BannerImage = ImgPth;
                // BannerActive is a separate flag from IsActive; IsActive alone decides whether
                // the banner is treated as deleted.
                if (BannerActive != null)
                    data.BannerActive = true;
                else
                    data.BannerActive = false;
                db.SaveChanges();
                return Content("<script>alert('Discount Banner Updated Successfully!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
            }
            else
            {
                return Content("<script>alert('Discount Banner Not Updated!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
            }
        }
        public ActionResult DeleteDiscountBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                var data = db.Tbl_DiscountBanner.Where(x => x.DBannerPk == BannerId && x.IsActive == true).SingleOrDefault();
                if (data != null)
                {
                    // Soft delete: the row stays, but every banner query in this class filters on
                    // IsActive, so it disappears from listing and editing.
                    data.IsActive = false;
                    db.SaveChanges();
                    return Content("<script>alert('Discount Banner Deleted!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
                }
                else
                {
                    return Content("<script>alert('Discount Banner Not Deleted!');window.location.href='/Admin/GetAllDiscountBanner'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion

        /// <summary>
        /// Lists active contact messages. Filtering depends on the Year and Month combination, and
        /// only three combinations fill ViewBag.ContactList.
        /// </summary>
        public ActionResult ContactUs(int? Year, int? Month)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Both values positive filters on the year and month of CreatedDate. Comparisons with
            // a null parameter are false, so a year sent without a month skips this branch.
            if (Year > 0 && Month > 0)
            {
                var ContactList = db.Tbl_ContactUs.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == Year && x.CreatedDate.Value.Month == Month).ToList().OrderByDescending(x => x.ContactPk);
                ViewBag.ContactList = ContactList;
            }
            // Both set to zero and both absent show every active message. Mixed input, such as
            // Year 0 with Month 5 or a year with no month, matches none of the branches and leaves
            // ViewBag.ContactList null.
            if (Year == 0 && Month == 0)
            {
                var ContactList = db.Tbl_ContactUs.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ContactPk);
                ViewBag.ContactList = ContactList;
            }
            if (!Year.HasValue && !Month.HasValue)
            {
                var ContactList = db.Tbl_ContactUs.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ContactPk);
                ViewBag.ContactList = ContactList;
            }
            return View();
        }
        [HttpGet]
        public ActionResult ChangeAdminPassword()
        {
            // This page accepts any of four session keys, a wider check than the other actions,
            // which test only UserName.
            if (Session["UserName"] != null || Session["UserName2"] != null || Session["UserName3"] != null || Session["UserName4"] != null)
            {
                // The admin id is passed straight from the session to the view and is null if that
                // key was never set.
                ViewBag.AdminId = Session["AdminId"];
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
