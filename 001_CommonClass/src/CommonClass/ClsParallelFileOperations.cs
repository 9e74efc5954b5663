using System;
using System.Runtime;
using System.Xml.Linq;
using System.Threading;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CommonClass
{
    /// <summary>
    /// Serializes access to XML data files across processes by using one named, machine-wide mutex
    /// per file path.
    /// </summary>
    public static class ClsParallelFileOperations
    {
        private static Serilog.ILogger logger = Serilog.Log.Logger;
        private static int mutexTimeout = 5000;

        /// <summary>
        /// Builds the mutex name from the path. Backslash, slash, colon and hyphen all become
        /// underscores, so "C:\a-b.xml" gives "Global\C__a_b.xml". Paths that differ only in those
        /// characters share one lock. Different casings of the same path get separate locks.
        /// </summary>
        private static string GetMutexId(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("FileName is null so unable to create mutexId");
            }
            string mutexId = 
                "Global\\" +
                fileName.Replace('\\', '_').Replace('/', '_').Replace(':', '_').Replace('-', '_');
            return mutexId;
        }

        /// <summary>
        /// Returns the held mutex, or null when it was not obtained within mutexTimeout
        /// milliseconds or opening or creating it failed. Errors are logged, not thrown. A non-null
        /// result must go to ReleaseMutex on the same thread, because a mutex belongs to the thread
        /// that waited on it.
        /// </summary>
        public static Mutex AquireMutex(string filename)
        {
            Boolean isLockAquired = false;
            Mutex mutex = null;
            try
            {
                string mutexId = GetMutexId(filename);
                if(!Mutex.TryOpenExisting(mutexId, out mutex))
                {
                    // code to fix mutex permission issue
                    var rights = MutexRights.FullControl;
                    // Granting Everyone full control lets processes running under other accounts
                    // open this global mutex; otherwise TryOpenExisting in those processes can
                    // fail with UnauthorizedAccessException.
                    var allowEveryoneRule = new MutexAccessRule(
                        new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        rights,
                        AccessControlType.Allow);
                    var securitySettings = new MutexSecurity();
                    securitySettings.AddAccessRule(allowEveryoneRule);

                    bool unused;
                    // set mutex to Global mutex with FullControl permission to all users
                    mutex = new Mutex(false, mutexId, out unused, securitySettings);
                }

                // Below code make Inter Process Safe code in which lock wait time can be configured while
                // in memory lock keyword wait for as long as lock is available.
                logger.Debug("Waiting to aquire lock for file {fname}", filename);
                try
                {
                    // With a timeout, WaitOne returns false instead of blocking while another
                    // holder keeps the lock.
                    isLockAquired = mutex.WaitOne(mutexTimeout, false);
                    if(isLockAquired == false)
                        logger.Debug("Unable to aquire lock for file {fname}", filename);
                }
                catch (AbandonedMutexException e)
                {
                    logger.Warning(e, "Received AbandonedMutexException while aquiring mutex.");
                    isLockAquired = true;
                    // Abandoned mutex exceptions are avoidable, but hard to avoid.
                    // It means a thread exited without releasing a mutex.
                    // This can happen when a thread throws an exception or
                    // is killed for some reason (e.g. the process is killed).
                    // Waitng for a mutex does not always cause an exception, but
                    // it means that it _is_ possible to catch the exception.
                    
                    // If an AbandonedMutexException occurs, you'll have to ignore it -
                    // the mutex has been passed to your thread nonetheless. This
                    // exception is thrown when your mutex somehow missed the chance
                    // to release a mutex. Unfortunately you can't do a lot about that,
                    // since the mutex class is platform independent (and exists on linux
                    // too). Under linux the mutex is only released when the process gets killed.
                    // Under windows, you can do something like re-creating the mutex,
                    // but keep in mind that things like semaphores are probably corrupted.
                }
                logger.Debug("Lock aquired for file {fname}", filename);
            }
            catch (UnauthorizedAccessException e)
            {
                logger.Error(e, "UnauthorizedAccessException while aquiring lock for file {fileName}.", filename);
            }
            catch (Exception e)
            {
                logger.Error(e, "Unknown error while aquiring lock for file {fileName}.", filename);
            }

            // Timeouts and errors both come back as null, so callers must check before touching
            // the file.
            if(isLockAquired == false)
            {
                mutex?.Dispose();
                return null;
            }
            return mutex;
        }

        /// <summary>
        /// Null is ignored, so the result of AquireMutex can be passed straight in. The mutex must
        /// be released on the thread that acquired it, otherwise ReleaseMutex throws. The handle is
        /// disposed here and cannot be used again.
        /// </summary>
        public static void ReleaseMutex(Mutex mutex)
        {
            if(mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
            }
        }

        /// <summary>
        /// Loads the file under its per-path mutex so it is not read while SaveXDocument is writing
        /// it. Returns null when the name is null, the file is missing or loading fails. Load
        /// errors are logged, not thrown.
        /// </summary>
        public static XDocument GetXDocument(string xmlFileName)
        {
            
            logger.Debug("Inside GetXDocument() method. xmlFileName = {fname}", xmlFileName);
            XDocument xdoc = null;
            
            if(xmlFileName == null || File.Exists(xmlFileName) == false)
            {
                logger.Error("Error: either fileName is null or doesn't exists.");
                return xdoc;
            }

            string mutexId = GetMutexId(xmlFileName);
            // Opens the existing named mutex, or creates one with default security.
            using (var mutex = new Mutex(false, mutexId))
            {
                logger.Debug("Waiting to aquire lock to load xml file {fname}", xmlFileName);
                // No timeout here, so this blocks until the current holder releases the lock.
                mutex.WaitOne();
                try
                {
                    logger.Debug("Lock aquired to load xml file {fname}", xmlFileName);
                    xdoc = XDocument.Load(xmlFileName);
                    logger.Debug("xml file name {fname} successfully loaded.", xmlFileName);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error while loading xml file {fileName}.", xmlFileName);
                }
                finally
                {
                    logger.Debug("Releasing lock, aquired to load xml file {fname}", xmlFileName);
                    // Releasing in finally hands the lock on even when loading failed.
                    mutex.ReleaseMutex();
                }
            }
            
            logger.Debug("Returning from GetXDocument() method. xmlFileName = {fname}", xmlFileName);
            return xdoc;
        }

        /// <summary>
        /// Writes the document under the same per-path lock as GetXDocument. Returns true only when
        /// Save completed. A null document or a blank name returns false without touching the file,
        /// and write errors are logged, not thrown.
        /// </summary>
        public static bool SaveXDocument(XDocument xdoc, string xmlFileName)
        {
            logger.Debug("Inside SaveXDocument() method. xmlFileName = {fname}", xmlFileName);
            bool success = false;

            // Unlike loading, the file does not need to exist yet; Save creates it.
            if(xdoc == null || string.IsNullOrWhiteSpace(xmlFileName))
            {
                logger.Error("Unable to save xml file. Either xdoc is nul or filename is null or empty.");
                return success;
            }

            string mutexId = GetMutexId(xmlFileName);
            using (var mutex = new Mutex(false, mutexId))
            {
                logger.Debug("Waiting to aquire lock to save xml file {fname}", xmlFileName);
                mutex.WaitOne();
                try
                {
                    logger.Debug("Lock aquired to load xml file {fname}", xmlFileName);
                    xdoc.Save(xmlFileName);
                    success = true;
                    logger.Debug("xml file name {fname} successfully saved.", xmlFileName);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error while saving xml file {fileName}.", xmlFileName);
                }
                finally
                {
                    logger.Debug("Releasing lock, aquired to save xml file {fname}", xmlFileName);
                    mutex.ReleaseMutex();
                }
            }

            logger.Debug("Returning from SaveXDocument() method. xmlFileName = {fname}", xmlFileName);
            return success;
        }

    }
}
