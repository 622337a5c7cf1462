/*
 * Checks that the broker's WinAndFnChange moves the QC memory value by one up or down, and writes
 * nothing when the read fails.
 */
using NamedPipeClientLib;
using OmApSvcBroker.CS;
using Xunit;

namespace Tests
{
    public class BrokerTests
    {
        private const ulong QC = 0xFC00082C;

        [Fact]
        public void QCFunctionAddsOneForTrueSubtractsOneForFalseAndWritesNothingWhenTheReadFails()
        {
            NativeNamedPipeClient.WriteMemory(QC, 5);

            WinAndFnChange.Set_QC_Function(true);
            Assert.Equal(6u, NativeNamedPipeClient.ReadMemory(QC, out bool success));
            WinAndFnChange.Set_QC_Function(false);
            WinAndFnChange.Set_QC_Function(false);
            Assert.Equal(4u, NativeNamedPipeClient.ReadMemory(QC, out success));

            // Reads fail only until the next line puts them back, because this class has no
            // Dispose to reset the static switch for later tests.
            NativeNamedPipeClient.ReadsAnswer = false;
            WinAndFnChange.Set_QC_Function(false);
            NativeNamedPipeClient.ReadsAnswer = true;
            Assert.Equal(4u, NativeNamedPipeClient.ReadMemory(QC, out success));
        }
    }
}
