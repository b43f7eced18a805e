/*
 * Checks the seasonal editions. Each test writes an edition number into the add-in's registry key,
 * starts the add-in, adds a rule and maximises the panes. It then draws the pane's controls to a
 * bitmap and checks the button images, skin bitmaps, cursor and popup height. Dispose removes the
 * edition value so later tests start in the default edition.
 */
using System;
using System.Drawing;
using AddinExpress.AddIns.olImportantMail;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>The seasonal editions, read from the registry at start.</summary>
    [Collection("Add-in")]
    public class EditionTests : IDisposable
    {
        private const string DataKey = @"Software\Sample Vendor\Important Mail Alert";
        private readonly MailStore store = new MailStore();

        public void Dispose()
        {
            store.Dispose();
            // With false, a missing Edition value is not an error.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.DeleteValue("Edition", false);
        }

        private AddinModule StartEdition(Editions edition)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.SetValue("Edition", (int)edition, RegistryValueKind.DWord);
            AddinModule module = store.Start();
            module.Tasks.AddNewTask("invoice");
            module.MaximizePanes(true);
            // Drawing runs the pane's painting code under the chosen edition; the bitmap itself is
            // discarded.
            using (Bitmap bitmap = new Bitmap(store.Pane.Width, store.Pane.Height))
                store.Pane.mainControls.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return module;
        }

        [Fact]
        public void NewYearSwapsTheButtonImages()
        {
            AddinModule module = StartEdition(Editions.NewYear);

            // Image index 1 is the one this edition sets; the Halloween test expects index 0 to be
            // kept.
            Assert.Equal(1, module.RibbonButtonManage.Image);
            Assert.Equal(1, module.CommandBarButtonManage.Image);
            Assert.Equal(ResourcesManager.NewYearYellowSkinBmp, ResourcesManager.GetSkinBmp(Skins.Yellow));
        }

        [Fact]
        public void HalloweenMakesItsCursorAndTallerPopup()
        {
            AddinModule module = StartEdition(Editions.Halloween);

            Assert.NotNull(module.HalloweenCursor);
            Assert.Equal(Consts.PopupHeightHalloween, module.PopupWindow.Height);
            Assert.Equal(0, module.RibbonButtonManage.Image);
        }
    }
}
