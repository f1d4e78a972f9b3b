/*
 * Tests that TabcontrolProps.SetTabs turns a bit mask into static tab visibility flags and stores
 * the mask in Settings.TabVisible, and that tabs needing a licence stay disabled while
 * unregistered. Both tests read and write shared static state, which is why the test assembly runs
 * without parallelization.
 */
using DordeVio;
using SymeTia;
using VagcLabelFile;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// zichtbare tabs uit het masker, en de licentieregel voor de tabs
    /// </summary>
    public class TabsTests
    {
        [Fact]
        public void SetTabs_shows_the_tabs_of_the_mask()
        {
            // 0x25: adaptatie, security access en ABS
            TabcontrolProps.SetTabs(0x25);
            Assert.Equal(0x25, Settings.TabVisible);
            Assert.True(TabcontrolProps.AdaptationVisible);
            Assert.True(TabcontrolProps.SecAccesVisible);
            Assert.True(TabcontrolProps.ABSVisible);
            // The unset bits of 0x25 must leave these five tabs hidden.
            Assert.False(TabcontrolProps.UdsVisible);
            Assert.False(TabcontrolProps.Coding2Visible);
            Assert.False(TabcontrolProps.LogsVisible);
            Assert.False(TabcontrolProps.EngineVisible);
            Assert.False(TabcontrolProps.PRVisible);
        }

        [Fact]
        public void Unlicensed_program_keeps_licensed_tabs_disabled()
        {
            // The Enabled assertions below only test the licence rule if this precondition holds.
            Assert.False(Registration.Registered);
            var props = new TabcontrolProps() { HasAdaptation = true, HasUndocAdaptation = true, HasCoding2 = true, HasSecAcces = true };
            Assert.False(props.AdaptationEnabled);
            Assert.False(props.Coding2Enabled);
            Assert.False(props.SecAccesEnabled);
            Assert.False(props.ChangelogEnabled);
            // het changelog bit telt alleen met de UDS optie
            TabcontrolProps.SetTabs(0x400);
            // Bit 0x400 alone, without the UDS bit, must not make the changelog visible.
            Assert.False(TabcontrolProps.ChangelogVisible);
        }
    }
}
