/*
 * Admin actions for products and banners let a signed-in administrator list, edit and soft-delete
 * products, and add, list, edit and soft-delete banners. Every action first checks
 * Session["UserName"] and sends the browser to the AdminLogin action of Home when it is missing.
 * List and edit pages hand their data to views through ViewBag. Deletes only set IsActive to
 * false, so every lookup filters on IsActive and removed rows no longer appear. Write actions
 * store uploaded images under /ProductImages/ or /BannerImage/, save the site-relative path, and
 * answer with a small script that shows an alert and then loads the matching list page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Data.SqlClient;
using System.Data;
using Spire.Xls;
using System.IO;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {

        /// <summary>
        /// Fills ViewBag.ProductList with active products, newest key first. Both values positive
        /// gives the rows created in that month, for example Year 2023 and Month 5. Both zero or
        /// both absent gives every active row. Any other mix, such as Year 2023 with Month 0,
        /// matches no branch and leaves ViewBag.ProductList unset.
        /// </summary>
        public ActionResult GetAllProduct(int? Year, int? Month)
        {
            if (Session["UserName"] != null)
            {
                if (Year > 0 && Month > 0)
                {
                    // ToList runs the query first, so the descending sort on ProductPk happens in
                    // memory on the filtered rows.
                    ViewBag.ProductList = db.ProductLists.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == Year && x.CreatedDate.Value.Month == Month).ToList().OrderByDescending(x => x.ProductPk);
                }
                if (Year == 0 && Month == 0)
                {
                    ViewBag.ProductList = db.ProductLists.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ProductPk);
                }
                if (Year == null && Month == null)
                {
                    ViewBag.ProductList = db.ProductLists.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ProductPk);
                }

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Soft delete: the row stays in the table with IsActive false, so this action, the edit
        /// actions and the list filters no longer find it. SingleOrDefault throws if more than one
        /// active row shares the key.
        /// </summary>
        public ActionResult DeleteProduct(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_Product data = db.Tbl_Product.Where(x => x.ProductPk == ProductId && x.IsActive == true).SingleOrDefault();

                if (data != null)
                {
                    data.IsActive = false;
                    db.SaveChanges();

                    // The reply is a script rather than a redirect, so the browser shows the alert
                    // before it moves to the product list.
                    return Content("<script>alert('Product Deleted!');window.location.href='/Admin/GetAllProduct'</script>");
                }
                else
                {
                    return Content("<script>alert('Product Not Deleted!');window.location.href='/Admin/GetAllProduct'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        /// <summary>
        /// Supplies the edit form with all active categories for the picker, the active product,
        /// and its current category. A null or unknown ProductId leaves data null, and the category
        /// lookup then reads data.CateFk.
        /// </summary>
        [HttpGet]
        public ActionResult EditProduct(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                List<Tbl_ProductCategory> CatLst = db.Tbl_ProductCategory.Where(x => x.IsActive == true).ToList();
                ViewBag.CatLst = CatLst;

                Tbl_Product data = db.Tbl_Product.Where(x => x.ProductPk == ProductId && x.IsActive == true).SingleOrDefault();
                ViewBag.data = data;


                Tbl_ProductCategory category = db.Tbl_ProductCategory.Where(x => x.CatePk == data.CateFk && x.IsActive == true).SingleOrDefault();
                ViewBag.category = category;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        /// <summary>
        /// Checkbox values arrive as strings that are non-null only when the box was ticked.
        /// ProductImage1 to ProductImage4 are the extra gallery pictures kept in
        /// Tbl_ProductMultipleImages. Convert.ToInt32 turns a null ProductPk into 0 and throws on
        /// text that is not a number.
        /// </summary>
        [HttpPost]
        public ActionResult EditProduct(Tbl_Product product, HttpPostedFileBase ProductImage, string ProductPk, string IsHotProduct, string IsTopProduct, string IsBestDealProduct, HttpPostedFileBase ProductImage1, HttpPostedFileBase ProductImage2, HttpPostedFileBase ProductImage3, HttpPostedFileBase ProductImage4)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

            int ProductId = Convert.ToInt32(ProductPk);

            Tbl_Product data = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == ProductId).SingleOrDefault();
            if (data != null)
            {
                string strImagePath = "";
                // An upload counts only when it is present, not empty and accepted by
                // Upload.IsPicture. Otherwise strImagePath stays empty and the stored image is
                // left unchanged further down.
                if (ProductImage != null && ProductImage.ContentLength > 0 && Upload.IsPicture(ProductImage))
                {
                    var fileName = Upload.Name(ProductImage);
                    var path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    strImagePath = "/ProductImages/" + fileName;
                    // The file is written to disk before SaveChanges. A file saved here stays on
                    // disk even if the database update later fails.
                    ProductImage.SaveAs(path);
                }

                // Only these fields are copied from the bound model. Every other column of the
                // tracked row keeps its stored value.
                data.ProductName = product.ProductName;
                data.CateFk = product.CateFk;
                data.Price = product.Price;
                data.Quantity = product.Quantity;
                data.Discount = product.Discount;
                data.Description = product.Description;

                if (strImagePath != "")
                {
                    data.ProductImage = strImagePath;
                }

                // An unticked box posts nothing, so null here clears the flag. Editing therefore
                // needs all three boxes in the form to keep their state.
                if (IsHotProduct != null)
                    data.IsHotProduct = true;
                else
                    data.IsHotProduct = false;

                if (IsTopProduct != null)
                    data.IsTopProduct = true;
                else
                    data.IsTopProduct = false;

                if (IsBestDealProduct != null)
                    data.IsBestDealProduct = true;
                else
                    data.IsBestDealProduct = false;

                // The product changes are committed before the gallery row is touched, so a
                // failure below leaves the product update in place.
                db.SaveChanges();

                // This part of code is for image table....

                string image1 = "";
                string image2 = "";
                string image3 = "";
                string image4 = "";

                // Gallery uploads are handled only when an active gallery row already exists.
                // Without one, the four extra files are neither saved to disk nor recorded, and
                // the product update still reports success.
                var multiImage = db.Tbl_ProductMultipleImages.Where(x => x.IsActive == true && x.ProductFk == ProductId).SingleOrDefault();
                if (multiImage != null)
                {
                    if (ProductImage1 != null && ProductImage1.ContentLength > 0 && Upload.IsPicture(ProductImage1))
                    {
                        var fileName = Upload.Name(ProductImage1);
                        var path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                        image1 = "/ProductImages/" + fileName;
                        ProductImage1.SaveAs(path);
                    }
                    if (ProductImage2 != null && ProductImage2.ContentLength > 0 && Upload.IsPicture(ProductImage2))
                    {
                        var fileName = Upload.Name(ProductImage2);
                        var path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                        image2 = "/ProductImages/" + fileName;
                        ProductImage2.SaveAs(path);
                    }
                    if (ProductImage3 != null && ProductImage3.ContentLength > 0 && Upload.IsPicture(ProductImage3))
                    {
                        var fileName = Upload.Name(ProductImage3);
                        var path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                        image3 = "/ProductImages/" + fileName;
                        ProductImage3.SaveAs(path);
                    }
                    if (ProductImage4 != null && ProductImage4.ContentLength > 0 && Upload.IsPicture(ProductImage4))
                    {
                        var fileName = Upload.Name(ProductImage4);
                        var path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                        image4 = "/ProductImages/" + fileName;
                        ProductImage4.SaveAs(path);
                    }

                    // Each slot is overwritten only when its upload passed the checks. Slots that
                    // got no new file keep their current path.
                    if (image1 != "")
                        multiImage.Image1 = image1;
                    if (image2 != "")
                        multiImage.Image2 = image2;
                    if (image3 != "")
                        multiImage.Image3 = image3;
                    if (image4 != "")
                        multiImage.Image4 = image4;

                    db.SaveChanges();
                }

                return Content("<script>alert('Product Updated!');window.location.href='/Admin/GetAllProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Product Not Updated!');window.location.href='/Admin/GetAllProduct'</script>");
            }

        }


        /// <summary>
        /// Shows the active gallery row for a product. ViewBag.data is null when there is none.
        /// </summary>
        [HttpGet]
        public ActionResult GetAllMultipleProductImage(int? ProductId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_ProductMultipleImages data = db.Tbl_ProductMultipleImages.Where(x => x.ProductFk == ProductId && x.IsActive == true).SingleOrDefault();
                ViewBag.data = data;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }


        [HttpGet]
        public ActionResult Banner()
        {
            if (Session["UserName"] != null)
                return View();
            else
                return RedirectToAction("AdminLogin", "Home");
        }


        /// <summary>
        /// Creates a new banner row instead of updating the bound model. IsActive starts true so
        /// the banner appears in lists, and BannerActive follows the checkbox.
        /// </summary>
        [HttpPost]
        public ActionResult Banner(Tbl_Banner banner, HttpPostedFileBase BannerImage, string BannerActive)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_Banner table = new Tbl_Banner();
            string strBannerImage = "";

            // The picture check guards the whole insert. If no usable file is posted, nothing is
            // added and the failure alert is returned.
            if (BannerImage != null && Upload.IsPicture(BannerImage))
            {
                // A file that passes IsPicture but has zero length skips saving, and the banner is
                // added with an empty image path.
                if (BannerImage != null && BannerImage.ContentLength > 0)
                {
                    var fileName = Upload.Name(BannerImage);
                    var path = Path.Combine(Server.MapPath("/BannerImage/"), fileName);
                    strBannerImage = "/BannerImage/" + fileName;
                    BannerImage.SaveAs(path);
                }
                table.Title = banner.Title;
                table.Description = banner.Description;
                table.BannerImage = strBannerImage;
                // The timestamp is the server's local time when the request runs.
                table.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                table.IsActive = true;
                if (BannerActive != null)
                    table.BannerActive = true;
                else
                    table.BannerActive = false;


                db.Tbl_Banner.Add(table);
                db.SaveChanges();

                return Content("<script>alert('Banner Added Successfully!');window.location.href='/Admin/GetAllBanner'</script>");
            }
            else
            {
                return Content("<script>alert('Banner Not Added!');window.location.href='/Admin/GetAllBanner'</script>");
            }



        }


        [HttpGet]
        public ActionResult GetAllBanner()
        {
            if (Session["UserName"] != null)
            {
                // Active banners newest first, using the same in-memory sort as the product list.
                var BannerLst = db.Tbl_Banner.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.BannerPk);
                ViewBag.BannerLst = BannerLst;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }


        }


        /// <summary>
        /// Soft delete by IsActive, like DeleteProduct. Deleted banners drop out of GetAllBanner
        /// and can no longer be edited.
        /// </summary>
        public ActionResult DeleteBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_Banner table = db.Tbl_Banner.Where(x => x.BannerPk == BannerId && x.IsActive == true).SingleOrDefault();

                if (table != null)
                {
                    table.IsActive = false;
                    db.SaveChanges();

                    return Content("<script>alert('Banner Deleted!');window.location.href='/Admin/GetAllBanner'</script>");
                }
                else
                {
                    return Content("<script>alert('Banner Not Deleted!');window.location.href='/Admin/GetAllBanner'</script>");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }


        /// <summary>
        /// A missing or inactive BannerId leaves ViewBag.data null for the view to handle.
        /// </summary>
        [HttpGet]
        public ActionResult EditBanner(int? BannerId)
        {
            if (Session["UserName"] != null)
            {
                Tbl_Banner table = db.Tbl_Banner.Where(x => x.BannerPk == BannerId && x.IsActive == true).SingleOrDefault();
                ViewBag.data = table;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }


        /// <summary>
        /// The banner is looked up by the posted BannerPk string, not by the bound model's key.
        /// Title, Description and BannerActive are always overwritten, while the image changes only
        /// when a valid new picture is uploaded.
        /// </summary>
        [HttpPost]
        public ActionResult EditBanner(Tbl_Banner banner, HttpPostedFileBase BannerImage, string BannerPk, string BannerActive)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            int BannerId = Convert.ToInt32(BannerPk);

            Tbl_Banner table = db.Tbl_Banner.Where(x => x.IsActive == true && x.BannerPk == BannerId).SingleOrDefault();

            if (table != null)
            {
                string strBannerImage = "";
                // Here the empty-file and picture checks are combined, so a rejected upload still
                // lets the text edits go through with the old image.
                if (BannerImage != null && BannerImage.ContentLength > 0 && Upload.IsPicture(BannerImage))
                {
                    var fileName = Upload.Name(BannerImage);
                    var path = Path.Combine(Server.MapPath("/BannerImage/"), fileName);
                    strBannerImage = "/BannerImage/" + fileName;
                    BannerImage.SaveAs(path);
                }

                table.Title = banner.Title;
                table.Description = banner.Description;
                if (strBannerImage != "")
                    table.BannerImage = strBannerImage;

                // As with the product flags, a missing checkbox value turns BannerActive off.
                if (BannerActive != null)
                    table.BannerActive = true;
                else
                    table.BannerActive = false;

                db.SaveChanges();
                return Content("<script>alert('Banner Updated Successfully!');window.location.href='/Admin/GetAllBanner'</script>");
            }
            else
            {
                return Content("<script>alert('Banner Not Updated!');window.location.href='/Admin/GetAllBanner'</script>");
            }


        }
    }
}
