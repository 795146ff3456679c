// Stand-in for the USB2ANY adapter and its driver, which these machines lack. It is not the
// adapter's driver: it simulates one adapter that is always plugged in, and behind it an I2C bus
// whose targets are plain memories, 256 bytes for each 7-bit address, 0 until written. Every U2A
// object shares that memory, so what one writes another reads back.
using System;

public enum Power_3V3 { OFF, ON }

public enum Power_5V0 { OFF, ON }

public enum I2C_Speed { I2C_100, I2C_400 }

public enum I2C_AddressLength { i2c7BitAddress, i2c10BitAddress }

public enum I2C_PullUps { i2cPullUpsOff, i2cPullUpsOn }

public class U2A
{
    // Returned while the adapter is closed
    public const int ERR_NOT_OPEN = -1;

    private const string SerialNumber = "STANDIN0001";

    private static readonly byte[] Firmware = { 1, 0, 0, 0 };

    private static readonly byte[,] TargetMemory = new byte[128, 256];

    private bool opened;

    public int Open(string serialNumber)
    {
        opened = true;
        return 0;
    }

    public int Close()
    {
        opened = false;
        return 0;
    }

    public int GetSerialNumber(int index, ref string serialNumber)
    {
        serialNumber = opened ? SerialNumber : "";
        return opened ? 0 : ERR_NOT_OPEN;
    }

    public int FirmwareVersion_Read(ref byte[] buffer, int length)
    {
        Array.Copy(Firmware, buffer, Math.Min(Firmware.Length, length));
        return 0;
    }

    // No device is ever plugged or unplugged here, so no message is ever sent to hWnd.
    public int EnableDeviceDetectMsg(bool enable, uint hWnd, int message)
    {
        return 0;
    }

    public int Power_WriteControl(Power_3V3 power3V3, Power_5V0 power5V0)
    {
        return opened ? 0 : ERR_NOT_OPEN;
    }

    public int I2C_Control(I2C_Speed speed, I2C_AddressLength addressLength, I2C_PullUps pullUps)
    {
        return opened ? 0 : ERR_NOT_OPEN;
    }

    // Writes nBytes of data to the target from internal address regAddress on.
    public int I2C_InternalWrite(ushort i2cAddress, uint regAddress, byte regAddressBytes, ushort nBytes, byte[] data)
    {
        if (!opened)
            return ERR_NOT_OPEN;

        lock (TargetMemory)
        {
            for (int i = 0; i < nBytes; i++)
                TargetMemory[i2cAddress & 0x7F, (regAddress + i) & 0xFF] = data[i];
        }
        return nBytes;
    }

    // Reads nBytes from the target from internal address regAddress on into data.
    public int I2C_InternalRead(ushort i2cAddress, uint regAddress, byte regAddressBytes, ushort nBytes, byte[] data)
    {
        if (!opened)
            return ERR_NOT_OPEN;

        lock (TargetMemory)
        {
            for (int i = 0; i < nBytes; i++)
                data[i] = TargetMemory[i2cAddress & 0x7F, (regAddress + i) & 0xFF];
        }
        return nBytes;
    }
}
