/*
 * Each test rebuilds the membership tables from a SQL script and seeds three users, because xUnit
 * creates a new instance of the class for every test. Each test then calls one MembershipObject
 * method and checks the result against the Membership API or against rows changed with raw SQL.
 * Execute is there so a test can set columns that the API does not expose. Names sorts user names
 * so that comparisons do not depend on the order the provider returns them in.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web.Security;
using Xunit;

namespace MembershipAccess.Tests
{
    /// <summary>
    /// Runs each job of MembershipObject through the default membership provider and its database.
    /// </summary>
    public class MembershipObjectTests
    {
        private readonly MembershipObject members = new MembershipObject();

        public MembershipObjectTests()
        {
            // Dropping Users before the script runs lets the script recreate the table in every
            // test, so no rows left by an earlier test remain.
            Execute("DROP TABLE IF EXISTS Users; " +
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "aspnetdb.sql")));
            // The status is ignored, so a failed CreateUser shows up only when a later assertion
            // fails.
            MembershipCreateStatus status;
            foreach (string name in new[] { "alice", "bob", "carol" })
                Membership.CreateUser(name, "secret!1", name + "@example.com", "question", "answer", true, out status);
        }

        /// <summary>
        /// Runs SQL, with its parameters @p0, @p1 and on, on the provider's own database.
        /// </summary>
        private static void Execute(string sql, params object[] values)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LocalSqliteServer"];
            using (DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
            {
                connection.ConnectionString = settings.ConnectionString;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                // The value at index i binds to the name "@p" + i, so the second value fills @p1
                // in the SQL text.
                for (int i = 0; i < values.Length; i++)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }

        private static string[] Names(MembershipUserCollection users)
        {
            // Sorting makes the array comparable with a fixed, alphabetically ordered list.
            return users.Cast<MembershipUser>().Select(user => user.UserName).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void GetAllUsersListsEveryMember()
        {
            Assert.Equal(new[] { "alice", "bob", "carol" }, Names(members.GetAllUsers()));
        }

        [Fact]
        public void GetUserFindsTheMemberByKeyAndGivesNullForNull()
        {
            Assert.Equal("bob", members.GetUser(Membership.GetUser("bob").ProviderUserKey).UserName);
            Assert.Null(members.GetUser(null));
        }

        [Fact]
        public void UpdateUserLeavesTheMemberAsItWas()
        {
            MembershipUser before = Membership.GetUser("bob");
            members.UpdateUser(before.ProviderUserKey);
            MembershipUser after = Membership.GetUser("bob");
            Assert.Equal(new object[] { before.Email, before.Comment, before.IsApproved },
                new object[] { after.Email, after.Comment, after.IsApproved });
        }

        [Fact]
        public void DeleteUserRemovesThatMemberAlone()
        {
            // The check reads the remaining users through Membership, not through members, so a
            // faulty listing in MembershipObject cannot hide a faulty delete.
            members.DeleteUser(Membership.GetUser("bob").ProviderUserKey);
            Assert.Equal(new[] { "alice", "carol" }, Names(Membership.GetAllUsers()));
        }

        [Fact]
        public void GetUsersOnLineLeavesOutTheIdle()
        {
            // Setting bob's last activity to a day ago takes him out of the online window, while
            // alice and carol were just created and stay inside it.
            Execute("UPDATE Users SET LastActivityDate = @p0 WHERE Username = @p1", DateTime.UtcNow.AddDays(-1), "bob");
            Assert.Equal(new[] { "alice", "carol" }, Names(members.GetUsersOnLine()));
        }
    }
}
