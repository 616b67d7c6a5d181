// Stand-in for the Plugin.Media (Xam.Plugin.Media) package: only the members aldeVio calls.
// The camera is a device that is not here: TakePhotoAsync answers null (no photo taken), as when
// the user closes the camera.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        [Obsolete("The photo size is set by CustomPhotoSize")]
        Custom
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CustomPhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path, string albumPath)
        {
            Path = path;
            AlbumPath = albumPath;
        }

        public string Path { get; }
        public string AlbumPath { get; }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();

        class MediaImplementation : IMedia
        {
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                Console.Out.WriteLine("[camera] sem câmera");
                return Task.FromResult<MediaFile>(null);
            }
        }
    }
}
