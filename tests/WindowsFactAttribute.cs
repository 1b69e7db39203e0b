using System;
using Xunit;

namespace xpstoraster.Tests
{
    /// <summary>
    /// A test that runs only on Windows, since WPF exists nowhere else; elsewhere it is skipped.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Skip = "WPF runs only on Windows.";
            }
        }
    }
}
