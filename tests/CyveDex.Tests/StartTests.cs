/*
 * Two end-to-end checks against the running site: one writes a category and a hot product straight
 * into its database and expects the home page to show both names, the other expects a wrong staff
 * password to be refused.
 */
using Xunit;

namespace CyveDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void HomePageShowsAHotProductAndItsCategoryFromTheDatabase()
        {
            string category = Db.Unique("Category");
            int cat = Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive, CreatedDate) VALUES (@p0, 1, @p1)", category, System.DateTime.Now);
            string name = Db.Unique("Hot stevia");
            Db.Product(name, hot: true, category: cat);
            string page = new Site().Get("/");
            Assert.Contains(name, page);
            Assert.Contains(category, page);
        }

        [Fact]
        public void AWrongStaffPasswordIsRefused()
        {
            string answer = new Site().Post("/Home/AdminLogin", "UserId", "admin@cyvedex.local", "Password", "wrong", "user", "Admin");
            // A refusal answers with an alert script whose location.href points back to the login
            // page; Target pulls that path out, or gives null when there is no such script.
            Assert.Equal("/Home/AdminLogin", Site.Target(answer));
            Assert.Contains("Invalid", answer);
        }
    }
}
