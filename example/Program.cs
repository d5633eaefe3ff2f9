// dotnet run --project example -- enviar URL USUARIO PASSWORD FICHERO
// dotnet run --project example -- foto URL USUARIO PASSWORD
using DllAxis;

var dll = new DllTitulacionAIX();
if (args[0] == "enviar")
    dll.EnviarTitulacion(args[2], args[3], args[1], File.ReadAllText(args[4]));
else if (args[0] == "foto")
    dll.GenerarTitulacionPorFoto(args[2], args[3], args[1]);
Console.WriteLine(dll._respuesta);
