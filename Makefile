# Builds DLATest, its tests and the stand-ins in stubs/; `make test` runs the tests and `make run`
# starts the program on the stand-ins, with the sample Windows directory stubs/windows.
ADAPTERS = DLAWIR32 DLAUSB32 NORCAN32
PRELOAD = LD_PRELOAD=$(CURDIR)/stubs/kernel32.so

XUNIT = $(shell dotnet nuget locals global-packages --list | sed -n 's/^global-packages: //p')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

build: stubs/kernel32.so stubs/rp1210.so $(ADAPTERS:%=stubs/windows/System32/%.dll)
	dotnet build src

stubs/kernel32.so: stubs/kernel32.c
	gcc -Wall -shared -fPIC -o $@ $< -ldl

stubs/rp1210.so: stubs/rp1210.c
	gcc -Wall -shared -fPIC -o $@ $<

stubs/windows/System32/%.dll: stubs/rp1210.so
	mkdir -p $(@D) && cp $< $@

test: build
	dotnet build tests
	xvfb-run -a env $(PRELOAD) mono $(XUNIT) tests/bin/Debug/net48/DLATest.Tests.dll -parallel none

run: build
	WINDIR=$(CURDIR)/stubs/windows $(PRELOAD) mono src/bin/Debug/net48/DLATest.exe

.PHONY: build test run
