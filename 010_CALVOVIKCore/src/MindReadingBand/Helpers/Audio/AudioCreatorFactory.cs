/*
 * Instantiates the creator class named after the EnergyMode value in this namespace, e.g. Drive
 * gives DriveAudioCreator; an unmatched name makes Type.GetType return null, and creation then
 * throws.
 */
using System;
using System.Reflection;
using ZennoRia.Enums;

namespace MindReadingBand.Helpers.Audio
{
    public static class AudioCreatorFactory
    {
        public static AudioCreatorBase CreateAudioPlayer(EnergyMode energyMode)
        {
            return Activator.CreateInstance(Type.GetType($"{typeof(AudioCreatorFactory).GetTypeInfo().Namespace}.{energyMode}AudioCreator")) as AudioCreatorBase;
        }
    }
}
