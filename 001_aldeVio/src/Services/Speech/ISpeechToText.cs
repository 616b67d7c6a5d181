/*
 * Declares asynchronous voice input that takes a title and returns the recognized text as a
 * string.
 */
using System.Threading.Tasks;

namespace aldeVio.Services.Speech
{
    public interface ISpeechToText
    {
        Task<string> StartVoiceInput(string title);
    }
} 
