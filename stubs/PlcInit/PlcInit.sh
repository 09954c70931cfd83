#!/bin/sh
# Stands in for the HMI's PlcInit tool (Fenvovan.Hmi.Config.PlcInit.exe), which sets the PLC's initial values.
# The one call the updater makes, "-idleTimeDelay <seconds>", sets the idle time delay: here it is written as
# "IdleTimeDelay=<seconds>" to PlcInit.txt in the working directory, which stands for the PLC.
# Install it as the file the updater runs: Mono turns C:\Fenvovan\Hmi\bin\Fenvovan.Hmi.Config.PlcInit.exe into
# /Fenvovan/Hmi/bin/Fenvovan.Hmi.Config.PlcInit.exe (executable).
if [ $# -ne 2 ] || [ "$1" != "-idleTimeDelay" ] || ! expr "$2" : '[0-9][0-9]*$' > /dev/null; then
    echo "usage: Fenvovan.Hmi.Config.PlcInit.exe -idleTimeDelay <seconds>" >&2
    exit 1
fi
printf 'IdleTimeDelay=%s\n' "$2" > PlcInit.txt
echo "Idle time delay set to $2 s"
