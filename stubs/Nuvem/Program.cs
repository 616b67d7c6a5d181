// Stand-in for the app's cloud: starts the server (dotnet run --project stubs/Nuvem --urls http://127.0.0.1:5080).
Nuvem.NuvemServidor.Criar(args).Run();
