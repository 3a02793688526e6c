/*
 * UI tests for budi's sub-agent list and editor. They cover listing with commission shares, adding
 * a sub-agent, editing commission and password, resetting a device, and refusing a short name or a
 * taken username. OpenList reaches the list through a campaign push. FillNew must run on the list,
 * because it opens the add form with "Tambahkan". Row takes the first screen line containing a
 * name. LogInAfresh proves a saved account works by logging in with no stored properties.
 */
using System.IO;
using System.Linq;
using Phone;
using TorvoNex.Models.APIModels.SubAgent;
using TorvoNex.Services;
using TorvoNex.Views.SubAgent;
using Xunit;

namespace TorvoNex.Tests
{
    public class SubAgentTests : PhoneTest
    {
        static void OpenList()
        {
            LogInAs();
            Screen.Push("campaign_page=SubAgentListPage");
            PhoneHost.Settle();
        }

        /// <summary>
        /// Returns null when no line contains the name, which lets tests prove a row is absent.
        /// </summary>
        static string Row(string name) => Screen.Describe().Split('\n').FirstOrDefault(l => l.Contains(name));

        static void Open(string name)
        {
            Screen.Tap(name);
            PhoneHost.Settle();
        }

        static void FillNew(string name, string username)
        {
            Open("Tambahkan");
            Screen.Type("Nama Lengkap", name);
            Screen.Type("Username", username);
            Screen.Type("Email", username + "@example.com");
            Screen.Type("No HP", "081377766655");
            Screen.Type("Masukan Password Baru", "rahasia1");
            Screen.Type("Jenis Kelamin", "Laki-Laki");
            Screen.Type("Komisi Sub Agent", "25%");
            Screen.Type("Placement", "R");
        }

        static void Save()
        {
            Screen.Tap("SIMPAN");
            PhoneHost.Settle();
        }

        /// <summary>A fresh phone logs in as the user.</summary>
        static void LogInAfresh(string user, string password)
        {
            // Deleting the properties file drops the stored session, so the earlier login is not
            // reused.
            File.Delete(PhoneHost.PropertiesFile);
            LogInAs(user, password);
            Assert.Equal(user, PhoneHost.Run(() => Constants.Me.Username));
        }

        [Fact]
        public void PushedListShowsBudisSubAgents()
        {
            OpenList();
            // Each row shows initials, name, #id and the split, where the sub-agent's and master's
            // shares add up to 100%. Rina is not budi's sub-agent and must not be listed.
            Assert.Equal("Row: AP | Andi Pratama | #103 | Sub-Agent: 50% | Master: 50%", Row("Andi"));
            Assert.Equal("Row: DK | Dewi Kusuma | #104 | Sub-Agent: 30% | Master: 70%", Row("Dewi"));
            Assert.Null(Row("Rina"));
        }

        [Fact]
        public void ListWithTheServerGoneAlerts()
        {
            LogInAs();
            Server.StopAsync().Wait();
            Screen.Push("campaign_page=SubAgentListPage");
            PhoneHost.Settle();
            // The stopped server must produce an alert titled KESALAHAN and no recorded error.
            Assert.Empty(PhoneHost.Errors);
            Assert.Equal("KESALAHAN", PhoneHost.Dialogs.Last().Title);
        }

        [Fact]
        public void InitialsOfShortOrSpacedNames()
        {
            // A one-word name gives one letter, and leading or doubled spaces add no empty parts.
            Assert.Equal(new[] { "E", "BS", "BS" },
                new[] { "E", " Budi Santoso", "Budi  Santoso" }.Select(n => new SubAgentObj { Name = n }.InitialName));
        }

        [Fact]
        public void AddedSubAgentIsListedWithItsCommissionAndLogsIn()
        {
            OpenList();
            FillNew("Eko Saputra", "eko");
            Save();

            Assert.IsType<SubAgentListPage>(MainPageTop());
            // The new sub-agent gets the id after #104, and its 25% leaves 75% to the master.
            Assert.EndsWith("Eko Saputra | #105 | Sub-Agent: 25% | Master: 75%", Row("Eko"));
            LogInAfresh("eko", "rahasia1");
        }

        [Fact]
        public void ConfiguredCommissionShowsInTheList()
        {
            OpenList();
            Open("Andi Pratama");
            Screen.Type("Komisi Sub Agent", "40%");
            Save();

            // Andi's share changes from 50% to 40%, so the master's share becomes 60%.
            Assert.EndsWith("Sub-Agent: 40% | Master: 60%", Row("Andi"));
        }

        [Fact]
        public void ResetDeviceIsGoneOnReopening()
        {
            OpenList();
            Open("Dewi Kusuma");
            Open("Reset Device");
            // Reset Device returns to the list, and on reopening only Edit Password is offered.
            Assert.IsType<SubAgentListPage>(MainPageTop());

            Open("Dewi Kusuma");
            Assert.Contains("Edit Password", Screen.Describe());
            Assert.DoesNotContain("Reset Device", Screen.Describe());
        }

        [Fact]
        public void TakenUsernameShowsTheServersMessageAndStays()
        {
            OpenList();
            // Uppercase DEWI clashes with the existing dewi, so the server's check ignores case
            // and the form stays open.
            FillNew("Dewi Lain", "DEWI");
            Save();

            Assert.Equal("Username sudah digunakan", LastAlert());
            Assert.IsType<SubAgentEditPage>(MainPageTop());
        }

        [Fact]
        public void OneLetterNameIsRefusedWithoutSending()
        {
            OpenList();
            FillNew("E", "eko");
            Save();

            // The length rule is enforced on the phone: no error is recorded and the edit page
            // stays open.
            Assert.Equal("Nama minimal 3 karakter", LastAlert());
            Assert.Empty(PhoneHost.Errors);
            Assert.IsType<SubAgentEditPage>(MainPageTop());
        }

        [Fact]
        public void EditedPasswordLogsIn()
        {
            OpenList();
            Open("Dewi Kusuma");
            Open("Edit Password");
            Screen.Type("Masukan Password Baru", "dewibaru1");
            Save();

            // After the server's confirmation, a fresh login with the new password must succeed.
            Assert.Equal("Konfigurasi sub agent berhasil disimpan", LastAlert());
            LogInAfresh("dewi", "dewibaru1");
        }
    }
}
