// A plain stand-in for the vendor's tool Lvreg.exe and the device behind it, written from its one
// caller (Program.readCalValue). The device's EEPROM is the file eeprom.bin beside this exe.
namespace Lvreg
{
    using System;
    using System.IO;

    class Program
    {
        static int Main(string[] args)
        {
            int address;
            string image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eeprom.bin");
            if (args.Length != 3 || args[0] != "eeprom" || args[1] != "read" || !int.TryParse(args[2], out address) || address < 0)
            {
                Console.Error.WriteLine("usage: Lvreg.exe eeprom read ADDRESS");
                return 1;
            }
            if (!File.Exists(image))
            {
                Console.Error.WriteLine("no EEPROM image at " + image);
                return 1;
            }
            byte[] eeprom = File.ReadAllBytes(image);
            if (address >= eeprom.Length)
            {
                Console.Error.WriteLine("address " + address + " is past the end of the EEPROM");
                return 1;
            }
            Console.WriteLine(eeprom[address]);
            return 0;
        }
    }
}
