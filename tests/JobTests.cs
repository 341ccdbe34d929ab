using System.Windows.Forms;
using Xunit;

namespace MOHAAC.Tests
{
    public class JobTests
    {
        [Fact]
        public void MainWindowOpensWithItsThreeMenusAndCloses()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Pump(300);
                Assert.True(form.Visible);
                Assert.Equal(3, Fixture.Field<MenuStrip>(form, "mainMenuStrip").Items.Count);
                form.Close();
                Assert.True(form.IsDisposed);
            }
        }
    }
}
