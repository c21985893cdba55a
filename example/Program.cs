/*
 * Connects a KNmMcpar client to the application server at host args[0] and port args[1], then logs
 * in with user args[2] and password args[3]. A refused login prints the error and returns 1.
 * Otherwise every later argument is sent to EjecutarSQL in turn and each returned row is printed,
 * with its values separated by bars.
 */
using System;
using KNmMcparBD;

namespace Example
{
    class Program
    {
        // Does the MIDAS client's part: host, port, user and password, then each statement through EjecutarSQL.
        static int Main(string[] args)
        {
            KNmMcpar server = new KNmMcpar();
            object dataOut;
            string error;
            try
            {
                // With fewer than four arguments, indexing throws here or on the next line; the
                // exception leaves Main, but only after the finally block has disposed the client.
                server.Set_Appserver(args[0], args[1]);
                if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0)
                {
                    Console.WriteLine(error);
                    return 1;
                }
                // On success dataOut holds an object[] of login data, which is printed as one
                // comma-separated line.
                Console.WriteLine("Login: " + string.Join(", ", (object[])dataOut));
                for (int i = 4; i < args.Length; i++)
                {
                    if (server.EjecutarSQL(new object[] { args[i] }, out dataOut, out error) != 0)
                    {
                        Console.WriteLine(error);
                    }
                    // Each element of dataOut is itself an object[] holding one row's column
                    // values.
                    foreach (object[] row in (object[])dataOut)
                    {
                        Console.WriteLine(string.Join(" | ", row));
                    }
                }
                return 0;
            }
            finally
            {
                // This runs on every exit path, including a refused login and an exception.
                server.Dispose();
            }
        }
    }
}
